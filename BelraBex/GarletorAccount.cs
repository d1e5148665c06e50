/*
 * Keeps one row of the SdAccounts table in memory and moves it to and from the database over
 * OleDb, with static helpers that read single account columns by ID. load resets the fields and
 * then calls doLoad, which selects the row by AccountID or WebGUIDno and rebuilds the linked
 * credit card and bank objects. save writes those linked objects first, then inserts or updates
 * the account row and rebuilds the shared cache. That cache, mAccounts, is a static array of
 * AccountsStruct; getName, getDepositPercentage, isTaxable and Accounts read it and build it on
 * first use, while the other static getters query the database on every call. Each query runs on a
 * connection the method gets from JalvaVel.GarletorDB.newConnection and closes itself.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.OleDb;
using GarletorAccountType = BelraBex.SdlAccountType;

namespace BelraBex
{
    /// <summary>
    /// An instance's ID is -1 until it is loaded or saved, and save treats any mAccountID of zero
    /// or less as a new account to insert.
    /// </summary>
    public class GarletorAccount
    {
        /// <summary>
        /// Leaves the account unsaved with ID -1 and applies the defaults from initialise,
        /// including new empty card and bank objects that save will write.
        /// </summary>
        public GarletorAccount()
        {
            initialise();
        }

        /// <summary>
        /// IDs of zero or more go through load, so 0 resets the fields and returns a blank account
        /// without a query, while a negative ID only runs initialise over the field initialisers. A
        /// missing row is not reported in either case, since the bool from load is dropped.
        /// </summary>
        public GarletorAccount(int accountID)
        {
            if (accountID >= 0)
                load(accountID);
            else
                initialise();
        }

        /// <summary>
        /// Sets only the address block, country 223, the active venue, an empty web GUID and new
        /// card and bank objects, and leaves every other field as it was. For a full blank,
        /// resetAccountFields must run first, as both load overloads do.
        /// </summary>
        public void initialise()
        {
            mAddressPostalAddress = "";
            mAddressPostalProv = "";
            mAddressPostalCode = "";
            mAddressPostalCity = "";
            mAddressPostalCntryID = 223;

            mAddressWorkAddress = "";
            mAddressWorkProv = "";
            mAddressWorkCode = "";
            mAddressWorkCity = "";
            mAddressWorkCntryID = 223;

            mCountryID = 223;
            mVenueID = GarletorVenues.ActiveVenueID;
            mWebGUID = Guid.Empty;
            mCCardInfo = new GarletorCCardAccount();
            mBankInfo = new GarletorBankAccount();
        }

        /// <summary>
        /// Puts every non-address field back to its blank value, with -1 for IDs that mean not set.
        /// The cached account type is cleared so the accountType property fetches it again.
        /// mResponsibleUserID becomes 0 here, while a NULL in the database loads as -1.
        /// </summary>
        private void resetAccountFields()
        {
            mAccountID = -1;
            mAccountTypeID = -1;
            mAccountType = null;
            mAccountNumber = "";
            mName = "";
            mDescription = "";
            mVATRegNo = "";
            mCompanyRegNo = "";
            mCompanyName = "";
            mMerchantNumber = "";
            mTaxed = true;
            mComment = "";
            mEmailAddress = "";
            mAddrWebURL = "";
            mRedFlag = false;
            mIsActive = true;
            mIsDebtor = true;
            mDepositPercentage = 0.0F;
            mIsCreditor = false;
            mBlockPos = false;
            mCCardID = -1;
            mBankID = -1;
            mDefaultContactID = -1;
            mDefaultRateNameID = -1;
            mRealTimeRateNameID = -1;
            mFaxNo = "";
            mTelNo = "";
            mCellNo = "";
            mSpecialAutoDisplay = false;
            mSpecialText = "";
            mResponsibleUserID = 0;
        }

        public bool load(Guid webGUID)
        {
            // The fields are reset and initialise runs first so that a failed or empty lookup
            // never leaves fields from a previously loaded account.
            resetAccountFields();
            initialise();
            // An empty GUID returns false without touching the database and keeps the blank
            // account set up above.
            if (Guid.Equals(webGUID, Guid.Empty))
                return false;
            else
                return doLoad(-1, webGUID);
        }

        public bool load(int accountID)
        {
            // Uses the same reset as the GUID overload, then looks the row up by AccountID.
            resetAccountFields();
            initialise();
            // Zero or negative IDs return false with no query; for example load(0) leaves a blank
            // account with ID -1.
            if (accountID <= 0)
                return false;
            else
                return doLoad(accountID, Guid.Empty);
        }

        /// <summary>
        /// Fills the fields from one SdAccounts row and returns true only if a row was read. The
        /// row is chosen by AccountID when pAccountID is above zero and by WebGUIDno otherwise.
        /// Both load overloads reset the fields before calling this, so when no row matches, the
        /// object stays blank but still gets new card and bank objects and the venue rate fallback
        /// below.
        /// </summary>
        private bool doLoad(int pAccountID, Guid pWebGUID)
        {
            string queryString;
            OleDbCommand aCmd;
            OleDbDataReader aDR;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();
            bool result = false;

            // When the database is not active this returns false before anything is opened, so no
            // card or bank objects are built.
            if (!JalvaVel.GarletorDB.Active)
                return false;

            try
            {
                // The reader below takes columns by position, so any change to this list must keep
                // the indexes in the assignments in step; for example index 18 is DepositRequired,
                // which fills mDepositPercentage.
                queryString = "SELECT AccountID,AccountTypeID,CountryID,Name,Description,VATRegNo,CompanyRegNo,"
                             + "Comment,Email,AddrWebURL,RedFlag,CCardID,BankID,IsActive,IsDebtor,IsCreditor,BlockPos,"
                             + "Taxed,DepositRequired,AccountNumber,CompanyName,MerchantNumber,VenueID,ContactID,"
                             + "WebGUIDno,RateNameID,TelNumberCell,TelNumberWork,FaxNumberWork,"
                             + "AddressPostalAddress,AddressPostalProv,AddressPostalCode,AddressPostalCity,AddressPostalCntryID,"
                             + "AddressWorkAddress,AddressWorkProv,AddressWorkCode,AddressWorkCity,AddressWorkCntryID,"
                             + "RealTime_RateNameID,SpecialAutoDisplay,SpecialText,Responsible_UserID "
                             + "FROM SdAccounts ";
                // Only one key is used: a positive ID wins, and the -1 passed by load(Guid)
                // selects the GUID branch, where the GUID is written into the SQL as a quoted
                // string.
                if (pAccountID > 0)
                    queryString += "WHERE AccountID=" + pAccountID.ToString();
                else
                    queryString += "WHERE WebGUIDno='" + pWebGUID.ToString() + "'";

                aCmd = new OleDbCommand(queryString, DB);
                DB.Open();
                aDR = aCmd.ExecuteReader();

                // Only the first matching row is read; if none matches, result stays false and the
                // fields keep the values the caller reset.
                if (aDR.Read())
                {
                    mAccountID = JalvaVel.GarletorDB.SQLGetId(aDR, 0);
                    mAccountTypeID = JalvaVel.GarletorDB.SQLGetId(aDR, 1);
                    // Cleared so that accountType looks up the type for the new mAccountTypeID on
                    // its next use.
                    mAccountType = null;
                    mCountryID = JalvaVel.GarletorDB.SQLGetId(aDR, 2);
                    mName = aDR.IsDBNull(3) ? "" : aDR.GetString(3);
                    mDescription = aDR.IsDBNull(4) ? "" : aDR.GetString(4);
                    mVATRegNo = aDR.IsDBNull(5) ? "" : aDR.GetString(5);
                    mCompanyRegNo = aDR.IsDBNull(6) ? "" : aDR.GetString(6);
                    mComment = aDR.IsDBNull(7) ? "" : aDR.GetString(7);
                    mEmailAddress = aDR.IsDBNull(8) ? "" : aDR.GetString(8);
                    mAddrWebURL = aDR.IsDBNull(9) ? "" : aDR.GetString(9);
                    mRedFlag = aDR.IsDBNull(10) ? false : aDR.GetBoolean(10);
                    mCCardID = JalvaVel.GarletorDB.SQLGetId(aDR, 11);
                    // The card and bank objects are dropped here and rebuilt from the IDs after
                    // the reader is closed.
                    mCCardInfo = null;
                    mBankID = JalvaVel.GarletorDB.SQLGetId(aDR, 12);
                    mBankInfo = null;
                    // Columns 13 to 18 and column 40 are read with no IsDBNull check, so a NULL in
                    // any of them makes the reader throw, and the catch below turns that into the
                    // wrapped load exception.
                    mIsActive = aDR.GetBoolean(13);
                    mIsDebtor = aDR.GetBoolean(14);
                    mIsCreditor = aDR.GetBoolean(15);
                    mBlockPos = aDR.GetBoolean(16);
                    mTaxed = aDR.GetBoolean(17);
                    mDepositPercentage = aDR.GetFloat(18);
                    mAccountNumber = aDR.IsDBNull(19) ? "" : aDR.GetString(19);
                    mCompanyName = aDR.IsDBNull(20) ? "" : aDR.GetString(20);
                    mMerchantNumber = aDR.IsDBNull(21) ? "" : aDR.GetString(21);
                    mVenueID = JalvaVel.GarletorDB.SQLGetId(aDR, 22);
                    mDefaultContactID = JalvaVel.GarletorDB.SQLGetId(aDR, 23);
                    mWebGUID = aDR.IsDBNull(24) ? Guid.Empty : aDR.GetGuid(24);
                    mDefaultRateNameID = JalvaVel.GarletorDB.SQLGetId(aDR, 25);

                    mCellNo = aDR.IsDBNull(26) ? "" : aDR.GetString(26);
                    mTelNo = aDR.IsDBNull(27) ? "" : aDR.GetString(27);
                    mFaxNo = aDR.IsDBNull(28) ? "" : aDR.GetString(28);

                    mAddressPostalAddress = aDR.IsDBNull(29) ? "" : aDR.GetString(29);
                    mAddressPostalProv = aDR.IsDBNull(30) ? "" : aDR.GetString(30);
                    mAddressPostalCode = aDR.IsDBNull(31) ? "" : aDR.GetString(31);
                    mAddressPostalCity = aDR.IsDBNull(32) ? "" : aDR.GetString(32);
                    // A NULL country falls back to 223, the same default that initialise sets.
                    mAddressPostalCntryID = aDR.IsDBNull(33) ? 223 : aDR.GetInt32(33);

                    mAddressWorkAddress = aDR.IsDBNull(34) ? "" : aDR.GetString(34);
                    mAddressWorkProv = aDR.IsDBNull(35) ? "" : aDR.GetString(35);
                    mAddressWorkCode = aDR.IsDBNull(36) ? "" : aDR.GetString(36);
                    mAddressWorkCity = aDR.IsDBNull(37) ? "" : aDR.GetString(37);
                    mAddressWorkCntryID = aDR.IsDBNull(38) ? 223 : aDR.GetInt32(38);

                    mRealTimeRateNameID = JalvaVel.GarletorDB.SQLGetId(aDR, 39);

                    mSpecialAutoDisplay = aDR.GetBoolean(40);
                    mSpecialText = aDR.IsDBNull(41) ? "" : aDR.GetString(41);

                    // A NULL responsible user loads as -1, unlike resetAccountFields, which sets
                    // 0.
                    mResponsibleUserID = aDR.IsDBNull(42) ? -1 : aDR.GetInt32(42);

                    result = true;
                }
                aDR.Close();
                DB.Close();
            }
            catch (Exception e)
            {
                DB.Close();
                // The message uses the accountID property, which is mAccountID and is still -1 if
                // the failure came before column 0 was read. The original exception is kept as the
                // inner exception.
                throw new Exception("GarletorAccount : Error in Accounts table, could not load Account ("
                                     + accountID.ToString() + ")'s details...", e);
            }
            // Runs after the try whether or not a row was found, so with no row the card and bank
            // objects are built from the -1 IDs set by resetAccountFields.
            mCCardInfo = new GarletorCCardAccount(mCCardID);
            mBankInfo = new GarletorBankAccount(mBankID);

            // An account without its own rate name takes the active venue's DefaultRateNameID;
            // with no active venue the value stays as read.
            if (mDefaultRateNameID <= 0)
                if (GarletorVenues.ActiveVenue != null)
                    mDefaultRateNameID = GarletorVenues.ActiveVenue.DefaultRateNameID;

            return result;
        }

        /// <summary>
        /// Saves with no link table; the two-argument overload does the work.
        /// </summary>
        public bool save()
        {
            return save("", -1);
        }

        /// <summary>
        /// Inserts when mAccountID is zero or less and updates otherwise, and returns true when
        /// exactly one row was affected. The bank and card objects are saved first so their IDs go
        /// into the account row. Afterwards reload rebuilds the static cache so getName and the
        /// other cached lookups see the change. If a new account fails, its ID is set back to -1
        /// before the exception is rethrown, so the next save inserts again instead of updating a
        /// row that was never written.
        /// </summary>
        public bool save(string linkTableName, int linkToID)
        {
            bool result = false;
            string queryString;
            OleDbCommand aCmd;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();
            // Recorded before any ID is assigned, because the catch needs to know whether the ID
            // came from the sequence in this call.
            bool isNew = mAccountID <= 0;

            try
            {
                if (mAccountID <= 0)
                {
                    // The new ID comes from GarletorSequence before the insert and is sent as the
                    // last parameter, so the row is written with a known ID instead of one the
                    // database generates.
                    mAccountID = GarletorSequence.getNextValue(DB, "SdAccounts");
                    // OleDb binds ? placeholders by position, not by name, so the 43 columns here
                    // and the parameters added below must stay in the same order. AccountID is
                    // last both in this list and in the UPDATE's WHERE, which lets one parameter
                    // list serve both statements.
                    queryString = "INSERT INTO SdAccounts (AccountTypeID,CountryID,Name,Description,VATRegNo,CompanyRegNo,Comment,"
                                 + "Email,AddrWebURL,RedFlag,CCardID,BankID,IsActive,IsDebtor,IsCreditor,BlockPos,DepositRequired,"
                                 + "AccountNumber,ContactID,RateNameID,RealTime_RateNameID,VenueID,Taxed,CompanyName,MerchantNumber,WebGUIDno,"
                                 + "TelNumberCell,TelNumberWork,FaxNumberWork,"
                                 + "AddressPostalAddress,AddressPostalProv,AddressPostalCode,AddressPostalCity,AddressPostalCntryID,"
                                 + "AddressWorkAddress,AddressWorkProv,AddressWorkCode,AddressWorkCity,AddressWorkCntryID,"
                                 + "SpecialAutoDisplay,SpecialText,Responsible_UserID,AccountID) "
                                 + "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                }
                else
                {
                    queryString = "UPDATE SdAccounts SET AccountTypeID=?,CountryID=?,Name=?,Description=?,VATRegNo=?,CompanyRegNo=?,"
                                 + "Comment=?,Email=?,AddrWebURL=?,RedFlag=?,CCardID=?,BankID=?,IsActive=?,IsDebtor=?,"
                                 + "IsCreditor=?,BlockPos=?,DepositRequired=?,AccountNumber=?,ContactID=?,RateNameID=?,RealTime_RateNameID=?,VenueID=?,"
                                 + "Taxed=?,CompanyName=?,MerchantNumber=?,WebGUIDno=?,TelNumberCell=?,TelNumberWork=?,FaxNumberWork=?,"
                                 + "AddressPostalAddress=?,AddressPostalProv=?,AddressPostalCode=?,AddressPostalCity=?,AddressPostalCntryID=?,"
                                 + "AddressWorkAddress=?,AddressWorkProv=?,AddressWorkCode=?,AddressWorkCity=?,AddressWorkCntryID=?,"
                                 + "SpecialAutoDisplay=?,SpecialText=?,Responsible_UserID=? "
                                 + "WHERE AccountID=?";
                }
                // Linked records are saved before the account so that the IDs they hold, including
                // newly assigned ones, are the ones written into CCardID and BankID.
                if (mBankInfo != null)
                {
                    mBankInfo.save();
                    mBankID = mBankInfo.BankID;
                }
                if (mCCardInfo != null)
                {
                    mCCardInfo.save();
                    mCCardID = mCCardInfo.CCardID;
                }

                // Applies the same venue fallback as doLoad before the value is bound, so an
                // account without a rate name is stored with the active venue's default.
                if (mDefaultRateNameID <= 0)
                    if (GarletorVenues.ActiveVenue != null)
                        mDefaultRateNameID = GarletorVenues.ActiveVenue.DefaultRateNameID;

                DB.Open();
                aCmd = new OleDbCommand(queryString, DB);

                // Each Add must line up with the placeholder at the same position in queryString,
                // and the parameter names are only labels. That is why DepositPercentage fills
                // DepositRequired and Address2 fills AddressPostalAddress.
                aCmd.Parameters.Add("AccountTypeID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mAccountTypeID);
                aCmd.Parameters.Add("CountryID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mCountryID);
                aCmd.Parameters.Add("Name", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "Name", mName, false);
                aCmd.Parameters.Add("Description", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "Description", mDescription, true);
                aCmd.Parameters.Add("VATRegNo", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "VATRegNo", mVATRegNo, true);
                aCmd.Parameters.Add("CompanyRegNo", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "CompanyRegNo", mCompanyRegNo, true);
                aCmd.Parameters.Add("Comment", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "Comment", mComment, true);
                aCmd.Parameters.Add("Email", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "Email", mEmailAddress, true);
                aCmd.Parameters.Add("AddrWebURL", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "AddrWebURL", mAddrWebURL, true);
                aCmd.Parameters.Add("RedFlag", OleDbType.Boolean).Value = mRedFlag;
                aCmd.Parameters.Add("CCardID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mCCardID);
                aCmd.Parameters.Add("BankID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mBankID);
                aCmd.Parameters.Add("IsActive", OleDbType.Boolean).Value = mIsActive;
                aCmd.Parameters.Add("IsDebtor", OleDbType.Boolean).Value = mIsDebtor;
                aCmd.Parameters.Add("IsCreditor", OleDbType.Boolean).Value = mIsCreditor;
                aCmd.Parameters.Add("BlockPos", OleDbType.Boolean).Value = mBlockPos;
                // The float is widened to double to match the OleDbType.Double parameter.
                aCmd.Parameters.Add("DepositPercentage", OleDbType.Double).Value = (double)mDepositPercentage;
                aCmd.Parameters.Add("AccountNumber", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "AccountNumber", mAccountNumber, true);
                aCmd.Parameters.Add("ContactID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mDefaultContactID);
                aCmd.Parameters.Add("RateNameID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mDefaultRateNameID);
                aCmd.Parameters.Add("RealTime_RateNameID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mRealTimeRateNameID);
                aCmd.Parameters.Add("VenueID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mVenueID);
                aCmd.Parameters.Add("Taxed", OleDbType.Boolean).Value = mTaxed;
                aCmd.Parameters.Add("CompanyName", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "CompanyName", mCompanyName, true);
                aCmd.Parameters.Add("MerchantNumber", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "MerchantNumber", mMerchantNumber, true);
                aCmd.Parameters.Add("WebGUIDno", OleDbType.Guid).Value = mWebGUID;
                aCmd.Parameters.Add("TelNumberCell", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "TelNumberCell", mCellNo, true);
                aCmd.Parameters.Add("TelNumberWork", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "TelNumberWork", mTelNo, true);
                aCmd.Parameters.Add("FaxNumberWork", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "FaxNumberWork", mFaxNo, true);
                aCmd.Parameters.Add("Address2", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressPostalAddress", AddressPostalAddress, true);
                aCmd.Parameters.Add("Province2", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressPostalProv", AddressPostalProv, true);
                aCmd.Parameters.Add("Code2", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressPostalCode", AddressPostalCode, true);
                aCmd.Parameters.Add("City2", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressPostalCity", AddressPostalCity, true);
                aCmd.Parameters.Add("CountryID2", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(AddressPostalCntryID);
                aCmd.Parameters.Add("Address3", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressWorkAddress", AddressWorkAddress, true);
                aCmd.Parameters.Add("Province3", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressWorkProv", AddressWorkProv, true);
                aCmd.Parameters.Add("Code3", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressWorkCode", AddressWorkCode, true);
                aCmd.Parameters.Add("City3", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdContacts", "AddressWorkCity", AddressWorkCity, true);
                aCmd.Parameters.Add("CountryID3", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(AddressWorkCntryID);
                aCmd.Parameters.Add("SpecialAutoDisplay", OleDbType.Boolean).Value = mSpecialAutoDisplay;
                aCmd.Parameters.Add("SpecialText", OleDbType.VarChar).Value = VelreNix.Tables.SQLStringParm("SdAccounts", "SpecialText", mSpecialText, true);

                aCmd.Parameters.Add("Responsible_UserID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mResponsibleUserID);

                aCmd.Parameters.Add("AccountID", OleDbType.Integer).Value = JalvaVel.GarletorDB.SQLSetIdParm(mAccountID);

                // Any count other than one, such as zero when an UPDATE matches no row, returns
                // false without an exception.
                result = aCmd.ExecuteNonQuery() == 1;
                // Cleared once the statement has run, so an exception from reload below does not
                // reset the ID of a row that was written.
                isNew = false;

                DB.Close();
                // This rebuilds the static cache and does not reload this instance, which keeps
                // its in-memory values.
                reload();
            }
            catch (Exception e)
            {
                DB.Close();
                string message = "Error updating Account " + mAccountID.ToString();
                // Only an ID assigned in this call is rolled back; an existing account keeps its
                // ID.
                if (isNew)
                    mAccountID = -1;
                throw new Exception(message, e);
            }
            return result;
        }

        /// <summary>
        /// Appends the IDs of this account's active contacts, leaving out ContactTypeID 7, to the
        /// caller's list without clearing it first. Returns true if at least one was added. The
        /// entries are boxed ints, with -1 for a NULL ID.
        /// </summary>
        public bool getContacts(ArrayList contacts)
        {
            bool result = false;

            // An ID of 0 still runs the query here, unlike load, which treats 0 as no account.
            if (mAccountID >= 0)
            {
                string queryString = "SELECT ContactID FROM SdContacts WHERE ContactTypeID != 7 AND AccountID = " + mAccountID.ToString()
                                     + " AND IsActive=" + JalvaVel.GarletorDB.SQLBoolean(true);
                OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

                DB.Open();
                OleDbCommand aCmd = new OleDbCommand(queryString, DB);
                OleDbDataReader aDR = aCmd.ExecuteReader();

                while (aDR.Read())
                {
                    contacts.Add(aDR.IsDBNull(0) ? -1 : JalvaVel.GarletorDB.SQLGetId(aDR, 0));
                    result = true;
                }
                aDR.Close();
                DB.Close();
            }
            return result;
        }

        /// <summary>
        /// Looks the name up in the static cache and allows one cache rebuild on a miss.
        /// </summary>
        public static string getName(int accountID)
        {
            return getName(accountID, true);
        }
        /// <summary>
        /// Returns "" when the ID is not in the cache. On a miss, with pReload set and a positive
        /// ID, the whole cache is rebuilt and the lookup runs once more with pReload false, so one
        /// call does at most one rebuild. For example, an account added since the cache was built
        /// is found on that second pass.
        /// </summary>
        private static string getName(int accountID, bool pReload)
        {
            bool found = false;
            string result = "";

            // Builds the cache on first use; it stays null when the table has no rows.
            if (mAccounts == null) getAccountsStruct();
            if (mAccounts != null)
            {

                if (mAccounts != null)
                {
                    foreach (AccountsStruct aS in mAccounts)
                        if (aS.mAccountID == accountID)
                        {
                            found = true;
                            result = aS.mName;
                            break;
                        }
                }
            }
            if (pReload)
                if (accountID > 0)
                    if (!found)
                    {
                        reload();
                        result = getName(accountID, false); 
                    }
            return result;
        }

        /// <summary>
        /// Reads the column from the database on every call; a missing row or a NULL gives false.
        /// </summary>
        public static bool getSpecialAutoDisplay(int accountID)
        {
            string queryString;
            bool specialAutoDisplay = false;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT SpecialAutoDisplay FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                specialAutoDisplay = !aDR.IsDBNull(0) && aDR.GetBoolean(0);
            }
            aDR.Close();
            DB.Close();

            return specialAutoDisplay;
        }

        /// <summary>
        /// Queries the database directly; a missing row or a NULL gives an empty string.
        /// </summary>
        public static string getSpecialText(int accountID)
        {
            string queryString;
            string specialText = "";
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT SpecialText FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                specialText = aDR.IsDBNull(0) ? "" : aDR.GetString(0);
            }
            aDR.Close();
            DB.Close();

            return specialText;
        }

        /// <summary>
        /// A non-positive account ID returns the active venue's DefaultReservationRateNameID
        /// without a query. An account whose RateNameID is missing or not above zero falls back to
        /// the venue's DefaultRateNameID instead. For example, account 12 with RateNameID 5 returns
        /// 5, and account 0 returns the venue's reservation default.
        /// </summary>
        public static int getDefaultReservationRateNameID(int accountID)
        {
            int result = -1;
            string queryString;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            if (accountID <= 0)
                return GarletorVenues.ActiveVenue.DefaultReservationRateNameID;

            queryString = "SELECT RateNameID FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = JalvaVel.GarletorDB.SQLGetId(aDR, 0);
            }
            aDR.Close();
            DB.Close();

            if (result <= 0)
                result = GarletorVenues.ActiveVenue.DefaultRateNameID;

            return result;
        }

        /// <summary>
        /// No venue fallback applies here: a missing row leaves -1, and otherwise the result is
        /// whatever SQLGetId reads.
        /// </summary>
        public static int getRealTimeRateNameID(int accountID)
        {
            int result = -1; 
            string queryString;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT RealTime_RateNameID FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = JalvaVel.GarletorDB.SQLGetId(aDR, 0);
            }
            aDR.Close();
            DB.Close();

            return result;
        }

        /// <summary>
        /// Queries the database directly; a missing row or a NULL gives an empty string.
        /// </summary>
        public static string getVatRegNo(int accountID)
        {
            string queryString;
            string result = "";
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT VATRegNo FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.IsDBNull(0) ? "" : aDR.GetString(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }

        /// <summary>
        /// Reads from the static cache, building it if needed, and returns 0 when the ID is not
        /// there. Unlike getName, a miss does not rebuild the cache, so an account added elsewhere
        /// since the last rebuild is not seen.
        /// </summary>
        public static float getDepositPercentage(int accountID)
        {
            float result = 0.0F;
            if (mAccounts == null) getAccountsStruct();
            if (mAccounts != null)
            {
                foreach (AccountsStruct aS in mAccounts)
                    if (aS.mAccountID == accountID)
                    {
                        result = aS.mDepositPerc;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Queries the database directly; a missing row or a NULL gives an empty string.
        /// </summary>
        public static string getAccountNumber(int accountID)
        {
            string queryString;
            string result = "";
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT AccountNumber FROM SdAccounts"
                         + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.IsDBNull(0) ? "" : aDR.GetString(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }
        /// <summary>
        /// Returns the TelNumberWork column, the same one the telNo property maps to; a missing row
        /// or a NULL gives an empty string.
        /// </summary>
        public static string getTelNumber(int accountID)
        {
            string queryString;
            string result = "";
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT TelNumberWork FROM SdAccounts" + " WHERE SdAccounts.AccountID=" + accountID.ToString();
            
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.IsDBNull(0) ? "" : aDR.GetString(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }

        /// <summary>
        /// Returns false when no row matches. The column is read without a NULL check, so a NULL
        /// BlockPos makes GetBoolean throw.
        /// </summary>
        public static bool blockFromPOS(int pAccID)
        {
            string queryString;
            bool result = false;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT BlockPos FROM SdAccounts WHERE AccountID=" + pAccID;
            DB.Open();
            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.GetBoolean(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }
        /// <summary>
        /// Returns false when no row matches; as in blockFromPOS, a NULL value makes GetBoolean
        /// throw.
        /// </summary>
        public static bool isRedFlag(int pAccID)
        {
            string queryString;
            bool result = false;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT RedFlag FROM SdAccounts WHERE AccountID=" + pAccID;
            DB.Open();

            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.GetBoolean(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }

        /// <summary>
        /// Returns false when no row matches; as in blockFromPOS, a NULL value makes GetBoolean
        /// throw.
        /// </summary>
        public static bool isDebtorAccount(int pAccID)
        {
            string queryString;
            bool result = false;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            queryString = "SELECT IsDebtor FROM SdAccounts WHERE AccountID=" + pAccID;
            DB.Open();

            OleDbCommand aCmd = new OleDbCommand(queryString, DB);
            OleDbDataReader aDR = aCmd.ExecuteReader();
            if (aDR.Read())
            {
                result = aDR.GetBoolean(0);
            }
            aDR.Close();
            DB.Close();
            return result;
        }

        /// <summary>
        /// This cached lookup defaults to true, so an ID missing from the cache is treated as
        /// taxed, matching the default in resetAccountFields.
        /// </summary>
        public static bool isTaxable(int accountID)
        {
            bool result = true;

            if (mAccounts == null) getAccountsStruct();
            if (mAccounts != null)
            {
                foreach (AccountsStruct aS in mAccounts)
                    if (aS.mAccountID == accountID)
                    {
                        result = aS.mTaxed;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the static cache with one entry per SdAccounts row, ordered by AccountTypeID
        /// and then Name, and returns true if any row was read. The array is sized from countRows
        /// before the query, so entries the reader does not reach keep struct defaults (ID 0, null
        /// name). When the count is zero, the old array, or null, is left in place and false is
        /// returned.
        /// </summary>
        public static bool getAccountsStruct()
        {
            bool result = false;
            int i = 0;
            int iNumber = 0;
            string queryString;
            OleDbCommand aCmd;
            OleDbConnection DB = JalvaVel.GarletorDB.newConnection();

            iNumber = JalvaVel.GarletorDB.countRows("SdAccounts", "");
            if (iNumber > 0)
            {
                mAccounts = new AccountsStruct[iNumber];
                try
                {
                    queryString = "SELECT AccountID,AccountTypeID,Name,Taxed,IsActive,DepositRequired FROM SdAccounts "
                                 + "ORDER BY AccountTypeID,Name";

                    DB.Open();
                    aCmd = new OleDbCommand(queryString, DB);
                    OleDbDataReader aDR = aCmd.ExecuteReader();

                    while (aDR.Read())
                    {
                        if (!result)
                            result = true;
                        mAccounts[i].mAccountID = JalvaVel.GarletorDB.SQLGetId(aDR, 0);
                        mAccounts[i].mAccountTypeID = JalvaVel.GarletorDB.SQLGetId(aDR, 1);
                        mAccounts[i].mName = aDR.IsDBNull(2) ? "" : aDR.GetString(2);
                        mAccounts[i].mTaxed = aDR.GetBoolean(3);
                        mAccounts[i].mIsActive = aDR.GetBoolean(4);
                        // A NULL DepositRequired reads as 0 here, while doLoad reads the same
                        // column without a NULL check.
                        mAccounts[i].mDepositPerc = aDR.IsDBNull(5) ? 0.0F : aDR.GetFloat(5);
                        i++;
                    }
                    aDR.Close();
                    DB.Close();
                }
                catch (Exception ex)
                {
                    DB.Close();
                    // mAccounts may already point to the partly filled new array when this
                    // rethrows with the original message.
                    throw new Exception(ex.Message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Holds one cached row per account, a subset of the columns doLoad reads; mDepositPerc
        /// holds the DepositRequired value.
        /// </summary>
        public struct AccountsStruct
        {
            public int mAccountID;
            public int mAccountTypeID;
            public string mName;
            public bool mTaxed;
            public bool mIsActive;
            public float mDepositPerc;
        }
        /// <summary>
        /// Shared by all instances and static lookups. It is null until first built and is replaced
        /// as a whole by each getAccountsStruct call that finds rows.
        /// </summary>
        private static AccountsStruct[] mAccounts = null;

        #region Properties
        /// <summary>
        /// Setting the ID changes which row save updates, and a value of zero or less makes the
        /// next save insert a new row.
        /// </summary>
        public int accountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        public int accountTypeID
        {
            get { return mAccountTypeID; }
            set { mAccountTypeID = value; }
        }

        /// <summary>
        /// Fetched lazily from the LuAccountTypes cache by mAccountTypeID and then kept. Setting
        /// accountTypeID does not clear it, so only load and resetAccountFields make it fetch
        /// again.
        /// </summary>
        public GarletorAccountType accountType
        {
            get
            {
                if (mAccountType == null)
                    mAccountType = (GarletorAccountType)BrameviaProject.cache.LuAccountTypes.getValue(mAccountTypeID);
                return mAccountType;
            }
        }

        public string AccountNumber
        {
            get { return mAccountNumber; }
            set { mAccountNumber = value; }
        }

        public string CompanyName
        {
            get { return mCompanyName; }
            set { mCompanyName = value; }
        }

        public string MerchantNumber
        {
            get { return mMerchantNumber; }
            set { mMerchantNumber = value; }
        }

        public bool Taxed
        {
            get { return mTaxed; }
            set { mTaxed = value; }
        }
        public string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public string AddressPostalAddress
        {
            get { return mAddressPostalAddress; }
            set { mAddressPostalAddress = value; }
        }
        public string AddressPostalProv
        {
            get { return mAddressPostalProv; }
            set { mAddressPostalProv = value; }
        }
        public string AddressPostalCode
        {
            get { return mAddressPostalCode; }
            set { mAddressPostalCode = value; }
        }
        public string AddressPostalCity
        {
            get { return mAddressPostalCity; }
            set { mAddressPostalCity = value; }
        }

        public int AddressPostalCntryID
        {
            get { return mAddressPostalCntryID; }
            set { mAddressPostalCntryID = value; }
        }

        /// <summary>
        /// Looks the name up through GarletorCountries on each read; an ID of zero or less gives an
        /// empty string.
        /// </summary>
        public string AddressPostalCntry
        {
            get
            {
                if (mAddressPostalCntryID > 0)
                    return GarletorCountries.CountryGet(mAddressPostalCntryID).Name;
                else
                    return "";
            }
        }


        public string AddressWorkAddress
        {
            get { return mAddressWorkAddress; }
            set { mAddressWorkAddress = value; }
        }
        public string AddressWorkProv
        {
            get { return mAddressWorkProv; }
            set { mAddressWorkProv = value; }
        }
        public string AddressWorkCode
        {
            get { return mAddressWorkCode; }
            set { mAddressWorkCode = value; }
        }
        public string AddressWorkCity
        {
            get { return mAddressWorkCity; }
            set { mAddressWorkCity = value; }
        }

        public int AddressWorkCntryID
        {
            get { return mAddressWorkCntryID; }
            set { mAddressWorkCntryID = value; }
        }

        /// <summary>
        /// Does the same lookup as AddressPostalCntry, for the work address.
        /// </summary>
        public string AddressWorkCntry
        {
            get
            {
                if(mAddressWorkCntryID > 0)
                    return GarletorCountries.CountryGet(mAddressWorkCntryID).Name;
                else
                    return "";
            }
        }

        public string vATRegNumber
        {
            get { return mVATRegNo; }
            set { mVATRegNo = value; }
        }

        public string companyRegNumber
        {
            get { return mCompanyRegNo; }
            set { mCompanyRegNo = value; }
        }

        public string comment
        {
            get { return mComment; }
            set { mComment = value; }
        }

        public string emailAddress
        {
            get { return mEmailAddress; }
            set { mEmailAddress = value; }
        }

        public string webURL
        {
            get { return mAddrWebURL; }
            set { mAddrWebURL = value; }
        }

        public int countryID
        {
            get { return mCountryID; }
            set { mCountryID = value; }
        }

        public bool redFlag
        {
            get { return mRedFlag; }
            set { mRedFlag = value; }
        }

        public bool isActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public bool BlockPos
        {
            get { return mBlockPos; }
            set { mBlockPos = value; }
        }

        public int ResponsibleUserID
        {
            get { return mResponsibleUserID; }
            set { mResponsibleUserID = value; }
        }

        public Guid WebGUID
        {
            get { return mWebGUID; }
            set { mWebGUID = value; }
        }

        /// <summary>
        /// Returns the cache and builds it on first use; gives null when the table has no rows and
        /// no cache exists yet.
        /// </summary>
        public static AccountsStruct[] Accounts
        {
            get
            {
                if (mAccounts != null)
                {
                    return mAccounts;
                }
                else
                    if (getAccountsStruct())
                    return mAccounts;
                else
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds the shared cache only and does not reload any instance's fields.
        /// </summary>
        public static void reload()
        {
            getAccountsStruct();
        }

        public int DefaultRateNameID
        {
            get { return mDefaultRateNameID; }
            set { mDefaultRateNameID = value; }
        }

        public int RealTimeRateNameID
        {
            get { return mRealTimeRateNameID; }
            set { mRealTimeRateNameID = value; }
        }

        public int defaultContactID
        {
            get { return mDefaultContactID; }
            set { mDefaultContactID = value; }
        }

        public string telNo
        {
            get { return mTelNo; }
            set { mTelNo = value; }
        }

        public string cellNo
        {
            get { return mCellNo; }
            set { mCellNo = value; }
        }

        public string faxNo
        {
            get { return mFaxNo; }
            set { mFaxNo = value; }
        }

        public float DepositPercentage
        {
            get { return mDepositPercentage; }
            set { mDepositPercentage = value; }
        }

        /// <summary>
        /// The setter reads CCardID from the new object so that the ID saved with the account
        /// follows it, which means the value must not be null.
        /// </summary>
        public GarletorCCardAccount cCardAccount
        {
            get { return mCCardInfo; }
            set { mCCardInfo = value; mCCardID = mCCardInfo.CCardID; }
        }

        /// <summary>
        /// The setter reads BankID from the new object so that the ID saved with the account
        /// follows it, which means the value must not be null.
        /// </summary>
        public GarletorBankAccount bankAccount
        {
            get { return mBankInfo; }
            set { mBankInfo = value; mBankID = mBankInfo.BankID; }
        }

        public bool SpecialAutoDisplay
        {
            get { return mSpecialAutoDisplay; }
            set { mSpecialAutoDisplay = value; }
        }

        public string SpecialText
        {
            get { return mSpecialText; }
            set { mSpecialText = value; }
        }
        #endregion

        #region Account Variables

        private int mAccountID = -1;
        private int mAccountTypeID = -1;
        private GarletorAccountType mAccountType = null;
        private string mAccountNumber = "";

        /// <summary>
        /// 223 is the same default that initialise sets and that doLoad uses for NULL address
        /// countries.
        /// </summary>
        private int mCountryID = 223;
        private string mName = "";
        private string mDescription = "";
        private string mVATRegNo = "";
        private string mCompanyRegNo = "";
        private string mCompanyName = "";
        private string mMerchantNumber = "";
        
        private bool mTaxed = true;
        private string mComment = "";
        private string mEmailAddress = "";
        private string mAddrWebURL = "";
        private bool mRedFlag = false;
        private bool mIsActive = true;
        private bool mIsDebtor = true;
        private float mDepositPercentage = 0.0F;
        private bool mIsCreditor = false;
        private bool mBlockPos = false;

        /// <summary>
        /// Taken from the active venue when the object is created, and set again by initialise.
        /// </summary>
        private int mVenueID = GarletorVenues.ActiveVenueID;

        private int mCCardID = -1;
        /// <summary>
        /// Replaced by an object built from mCCardID at the end of each successful doLoad, and
        /// saved before the account row in save.
        /// </summary>
        private GarletorCCardAccount mCCardInfo = null;

        private int mBankID = -1;
        private GarletorBankAccount mBankInfo = null;

        private int mDefaultContactID = -1;
        private int mDefaultRateNameID = -1;
        private int mRealTimeRateNameID = -1;

        private Guid mWebGUID = Guid.Empty;

        private string mFaxNo = "";
        private string mTelNo = "";
        private string mCellNo = "";

        private string mAddressPostalAddress = "";
        private string mAddressPostalProv = "";
        private string mAddressPostalCode = "";
        private string mAddressPostalCity = "";
        private int mAddressPostalCntryID = 223;

        private string mAddressWorkAddress = "";
        private string mAddressWorkProv = "";
        private string mAddressWorkCode = "";
        private string mAddressWorkCity = "";
        private int mAddressWorkCntryID = 223;
        private bool mSpecialAutoDisplay = false;
        private string mSpecialText = "";

        /// <summary>
        /// Has no initialiser, so it starts at 0 until resetAccountFields or doLoad sets it.
        /// </summary>
        private int mResponsibleUserID;

        #endregion
    }
}
