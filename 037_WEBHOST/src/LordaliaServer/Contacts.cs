/*
 * Contacts and accounts are read with load and written with store, both given the same
 * member-to-column map, so one map entry governs both directions. loadContacts is the shared
 * reader behind LoadContact, SearchGuest and LoadAccount2, and it also fills the known-date flags
 * and a fallback e-mail. Saves take ref parameters so the caller gets the item back with its
 * assigned key. Credit checks rely on BelraBex's account and debtor data, and agent rates are
 * gathered in memory by InsertAccountRates until SaveAccountRates rewrites the account's rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using BX = BelraBex;

namespace LordaliaServer
{
    /// <summary>Contacts (SdContacts), accounts (SdAccounts) with their contacts, credit limits and agent rates (SdlAgentRates).</summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// Each entry pairs a member name on the left with its SdContacts column on the right; for
        /// example, EmailAddress is read from and written to Email.
        /// </summary>
        private static readonly string[] cContactMap = { "AddressHomeCity=AddressCity", "AddressHomeCode=AddressCode", "AddressHomeProv=AddressProvince",
            "AddressHomeCntry=AddressCountry", "anniversary=AnniversaryDate", "CarRegistration1=CarReg", "EmailAddress=Email", "IDNo=IdentityNumber",
            "PassportNo=PassPortNumber", "RedFlag=IsBlackListed", "TelNumberWork=TellWork", "accountID=AccountID" };

        /// <summary>
        /// The same kind of map for SdAccounts. mAccountTypeID is not in it, so LoadAccount2 copies
        /// it over by hand.
        /// </summary>
        private static readonly string[] cAccountMap = { "accountID=AccountID", "accountTypeID=AccountTypeID", "VATRegNumber=VATRegNo", "cellNo=Cell",
            "companyRegNumber=CompanyRegNo", "countryID=CountryID", "defaultContactID=ContactID", "emailAddress=Email", "faxNo=FaxNumberWork",
            "mExcludeGratuities=ExcludeGratuities", "mIsActive=IsActive", "name=Name", "telNo=TelNumberWork" };

        internal List<SdlContact> loadContacts(string pWhere, params object[] pArgs)
        {
            List<SdlContact> contacts = load<SdlContact>("SELECT * FROM SdContacts " + pWhere, cContactMap, pArgs);
            foreach (SdlContact c in contacts)
            {
                // A date equal to DateTime.MinValue counts as unknown, and SaveContact then writes
                // NULL for it.
                c.birthDateKnown = c.Birthdate > DateTime.MinValue;
                c.anniversaryKnown = c.anniversary > DateTime.MinValue;
                // Fallback for a contact with no e-mail of its own: the address with the lowest
                // EmailAddressID in SdEmailAddresses, costing one query per such contact.
                if (string.IsNullOrEmpty(c.EmailAddress))
                    c.EmailAddress = scalarString("SELECT TOP 1 EmailAddress FROM SdEmailAddresses WHERE ContactID=@p0 ORDER BY EmailAddressID", c.ContactID);
            }
            return contacts;
        }

        public SdlContact LoadContact()
        {
            SdlContact contact = new SdlContact();
            InitNewContact(ref contact);
            return contact;
        }

        public SdlContact LoadContact(int pContactID)
        {
            // An ID with no row gives a blank new contact, not null.
            return loadContacts("WHERE ContactID=@p0", pContactID).FirstOrDefault() ?? LoadContact();
        }

        public bool LoadContact2(ref SdlContact pContact, int pContactID)
        {
            // For an ID that is not found, pContact becomes a blank new contact and the method
            // still returns true.
            SdlContact contact = LoadContact(pContactID);
            if (contact == null) return false;
            pContact = contact;
            return true;
        }

        /// <summary>A new contact of the venue: no IDs, empty texts, unknown dates.</summary>
        public void InitNewContact(ref SdlContact pContact)
        {
            SdlContact c = new SdlContact();
            // Every string property becomes "", and every int property whose name ends in "ID"
            // (any case) becomes -1, e.g. ContactID or TitleID; other types keep their defaults.
            foreach (var p in typeof(SdlContact).GetProperties())
            {
                if (p.PropertyType == typeof(string)) p.SetValue(c, "", null);
                else if (p.PropertyType == typeof(int) && p.Name.EndsWith("ID", StringComparison.OrdinalIgnoreCase)) p.SetValue(c, -1, null);
            }
            // Replaces the -1 the loop gave VenueID with the server's venue.
            c.VenueID = venueID;
            pContact = c;
        }

        public bool SaveContact(ref SdlContact pContact)
        {
            // -1 stands in as the active user.
            return SaveContact(ref pContact, -1);
        }

        /// <summary>Stores the contact (a new one takes the next number of SdContacts' sequence); the dates only when known.</summary>
        public bool SaveContact(ref SdlContact pContact, int pActiveUserID)
        {
            SdlContact c = pContact;
            // A contact with no venue is given the server's venue before storing.
            if (c.VenueID <= 0) c.VenueID = venueID;
            // After the mapped members, extra pairs follow: BirthDate and AnniversaryDate only
            // when known (null otherwise), and IsActive always true, so every saved contact is
            // stored as active. The key store returns goes into ContactID.
            c.ContactID = store("SdContacts", "ContactID", c.ContactID, c, cContactMap, "BirthDate", c.birthDateKnown ? (object)c.Birthdate : null,
                "AnniversaryDate", c.anniversaryKnown ? (object)c.anniversary : null, "IsActive", true);
            // Returns true whenever store returns.
            return true;
        }

        /// <summary>The first contact of that name (and e-mail, when given) into pContact; false when there is none.</summary>
        public bool SearchGuest(ref SdlContact pContact, string pFirstname, string pLastname, string pEmail)
        {
            // The e-mail condition is added only when pEmail has text, and nulls become "" for the
            // parameters. Example: ("Ann", "Lee", null) matches any Ann Lee, and the lowest
            // ContactID wins.
            SdlContact found = loadContacts("WHERE FirstName=@p0 AND LastName=@p1" + (string.IsNullOrEmpty(pEmail) ? "" : " AND Email=@p2") + " ORDER BY ContactID",
                pFirstname ?? "", pLastname ?? "", pEmail ?? "").FirstOrDefault();
            if (found == null) return false;
            pContact = found;
            return true;
        }

        public string GetContactNameSurname(int pContactID)
        {
            // LTRIM drops the leading space when there is no first name: a NULL FirstName with
            // LastName "Lee" gives "Lee".
            return scalarString("SELECT LTRIM(ISNULL(FirstName,'')+' '+ISNULL(LastName,'')) FROM SdContacts WHERE ContactID=@p0", pContactID);
        }

        public string GetContactTitleNameSurname(int pContactID)
        {
            // With no title, the LEFT JOIN makes T.Name+' ' NULL, and ISNULL drops it together
            // with its space: "Mr Ann Lee" with a title, "Ann Lee" without.
            return scalarString("SELECT LTRIM(ISNULL(T.Name+' ','')+ISNULL(C.FirstName,'')+' '+ISNULL(C.LastName,'')) FROM SdContacts C LEFT JOIN GarletorTitles T ON T.TitleID=C.TitleID WHERE C.ContactID=@p0", pContactID);
        }

        public string GetContactTitleSurname(int pContactID)
        {
            return scalarString("SELECT LTRIM(ISNULL(T.Name+' ','')+ISNULL(C.LastName,'')) FROM SdContacts C LEFT JOIN GarletorTitles T ON T.TitleID=C.TitleID WHERE C.ContactID=@p0", pContactID);
        }

        #region Accounts

        public SdlAccount LoadAccount(int pAgentID)
        {
            // Starts from blank defaults, so an unknown ID still returns an account, with
            // accountID -1.
            SdlAccount account = LoadAccount1();
            LoadAccount2(ref account, pAgentID, true);
            return account;
        }

        public SdlAccount LoadAccount1()
        {
            return new SdlAccount { accountID = -1, accountTypeID = -1, mAccountTypeID = -1, defaultContactID = -1, countryID = -1, mIsActive = true,
                AccountContacts = new List<SdlContact>(), name = "", AccountNumber = "", CompanyName = "" };
        }

        public void LoadAccount2(ref SdlAccount pAccount, int pAccountID, bool pLoadContacts)
        {
            SdlAccount account = load<SdlAccount>("SELECT * FROM SdAccounts WHERE AccountID=@p0", cAccountMap, pAccountID).FirstOrDefault();
            // An account that is not found leaves pAccount as it was passed.
            if (account == null) return;
            account.mAccountTypeID = account.accountTypeID;
            // With pLoadContacts false, the contact queries are skipped and the list is empty
            // rather than null.
            account.AccountContacts = pLoadContacts ? loadContacts("WHERE AccountID=@p0 ORDER BY LastName,FirstName", pAccountID) : new List<SdlContact>();
            pAccount = account;
        }

        public bool SaveAccount(ref SdlAccount pAccount)
        {
            return SaveAccount(ref pAccount, -1);
        }

        /// <summary>Stores the account (a new one takes the next number of SdAccounts' sequence) and links its contacts to it.</summary>
        public bool SaveAccount(ref SdlAccount pAccount, int pActiveUserID)
        {
            SdlAccount a = pAccount;
            // Falls back to mAccountTypeID when accountTypeID is unset.
            if (a.accountTypeID <= 0) a.accountTypeID = a.mAccountTypeID;
            // The account is always stored under the server's venue.
            a.accountID = store("SdAccounts", "AccountID", a.accountID, a, cAccountMap, "VenueID", venueID);
            // Only listed contacts with positive IDs are linked; contacts taken off the list keep
            // their earlier AccountID.
            if (a.AccountContacts != null)
                foreach (SdlContact c in a.AccountContacts.Where(c => c.ContactID > 0))
                    exec("UPDATE SdContacts SET AccountID=@p0 WHERE ContactID=@p1", a.accountID, c.ContactID);
            return true;
        }

        public string GetAccountName(int pAccountID)
        {
            return BX.SdlAccount.GetName(pAccountID);
        }

        public string GetAccountNumber(int pAccountID)
        {
            return scalarString("SELECT AccountNumber FROM SdAccounts WHERE AccountID=@p0", pAccountID);
        }

        public void GetAccountContacts(SdlAccount pAccount, ref List<int> pContactIDs)
        {
            // Read from SdContacts by account ID, not from pAccount.AccountContacts.
            pContactIDs = table("SELECT ContactID FROM SdContacts WHERE AccountID=@p0 ORDER BY ContactID", pAccount.accountID).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToList();
        }

        /// <summary>
        /// pAmount more on the account would take it past its credit limit (its balance by BelraBex's debtor ageing) or
        /// past its daily limit (what was charged to it today).
        /// </summary>
        public bool CreditLimitExceeded(int pAccountID, decimal pAmount)
        {
            BX.SdlAccount account = new BX.SdlAccount(pAccountID);
            // An account that BelraBex cannot resolve is never reported as over its limit.
            if (account.accountID <= 0) return false;
            if (account.HasMaxCreditLimit)
            {
                List<BX.BrameviaDebtor.debtorAgeing> ageing = BX.BrameviaDebtor.GetDebtorAgeingDebtor(pAccountID);
                // Uses the first ageing row's balance, or 0 with none. Example: balance 900 plus
                // pAmount 200 against MaxCreditLimit 1000 gives 1100 > 1000, so true.
                decimal balance = ageing != null && ageing.Count > 0 ? ageing[0].balance : 0;
                if (balance + pAmount > account.MaxCreditLimit) return true;
            }
            // Reached only when no credit limit is set or it held. Example: 300 charged today plus
            // 100 against DailyCreditLimit 350 gives true.
            return account.HasDailyCreditLimit && BX.BrameviaDebtor.GetDailyTransactionsTotal(pAccountID) + pAmount > account.DailyCreditLimit;
        }

        #endregion

        #region Agent rates

        /// <summary>
        /// Columns are aliased onto AccountRatesInfo's m-prefixed members.
        /// </summary>
        private const string cAgentRateSelect = "SELECT AgentRateID AS mAgentRateID,AccountID AS mAccountID,RateNameID AS mRateNameID,Commission AS mCommission,"
            + "CommDeducted AS mCommDeducted,IsDefaultRate AS mIsDefaultRate FROM SdlAgentRates";

        public BrameviaAccountRates LoadAllAccountRates(int pAccID)
        {
            return new BrameviaAccountRates { AccountID = pAccID, AgentRates = list<AccountRatesInfo>(cAgentRateSelect + " WHERE AccountID=@p0 ORDER BY AgentRateID", pAccID) };
        }

        /// <summary>Adds pAgentRate to the account's rates unless it has that rate name already.</summary>
        public bool InsertAccountRates(ref BrameviaAccountRates pAccountRates, AccountRatesInfo pAgentRate)
        {
            if (pAccountRates.AgentRates == null) pAccountRates.AgentRates = new List<AccountRatesInfo>();
            // A rate name already on the account makes this return false without adding; nothing
            // is written to the database here.
            if (pAccountRates.AgentRates.Any(r => r.mRateNameID == pAgentRate.mRateNameID)) return false;
            // The rate takes the holder's AccountID before joining the list.
            pAgentRate.mAccountID = pAccountRates.AccountID;
            pAccountRates.AgentRates.Add(pAgentRate);
            return true;
        }

        public void SaveAccountRates(ref BrameviaAccountRates pAccountRates)
        {
            // All of the account's rows are deleted first, so the list becomes the account's full
            // set.
            exec("DELETE FROM SdlAgentRates WHERE AccountID=@p0", pAccountRates.AccountID);
            List<AccountRatesInfo> saved = new List<AccountRatesInfo>();
            foreach (AccountRatesInfo r in pAccountRates.AgentRates ?? new List<AccountRatesInfo>())
            {
                // Changes go through a local so that the rate holding its new key is the one added
                // to saved.
                AccountRatesInfo rate = r;
                rate.mAccountID = pAccountRates.AccountID;
                // Passing -1 as the key gives each rate a new AgentRateID on every save.
                rate.mAgentRateID = save("SdlAgentRates", "AgentRateID", -1, "AccountID", rate.mAccountID, "RateNameID", rate.mRateNameID,
                    "Commission", rate.mCommission, "CommDeducted", rate.mCommDeducted, "IsDefaultRate", rate.mIsDefaultRate);
                saved.Add(rate);
            }
            // The caller's list is swapped for the saved copies, which carry the new keys.
            pAccountRates.AgentRates = saved;
        }

        public bool GetCommissionDeducted(int pOtherAccID, int pRateNameID)
        {
            // The first matching rate's flag; a null from scalar becomes false.
            return Convert.ToBoolean(scalar("SELECT TOP 1 CommDeducted FROM SdlAgentRates WHERE AccountID=@p0 AND RateNameID=@p1", pOtherAccID, pRateNameID) ?? false);
        }

        public decimal GetCommissionPercentage(int pOtherAccID, int pRateNameID)
        {
            // The commission for the same account and rate name lookup, through scalarDecimal.
            return scalarDecimal("SELECT TOP 1 Commission FROM SdlAgentRates WHERE AccountID=@p0 AND RateNameID=@p1", pOtherAccID, pRateNameID);
        }

        #endregion
    }
}
