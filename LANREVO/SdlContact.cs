/*
 * Reads and writes one row of the SdContacts table through the SdlDB helpers. The Columns constant
 * drives both directions. load() selects those columns and reads them by ordinal in the same
 * order, and save() builds its INSERT or UPDATE text from them, so each name needs a matching read
 * in load() and a matching @parameter in save(). A Row_ContactID of zero or less marks an unsaved
 * contact; save() then inserts and copies the new key from the OUTPUT clause into the object.
 * getRow_ContactID finds that key from a venue's ContactID without loading the row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace LANREVO
{
    /// <summary>
    /// One guest or company contact of the CRS, a row of SdContacts. Row_ContactID is the CRS
    /// row, ContactID the PMS contact it came from.
    /// </summary>
    [Serializable]
    public class SdlContact
    {
        /// <summary>
        /// Row_ContactID is left out of this list, so the UPDATE built from it never rewrites the
        /// key and the INSERT lets the database assign it. The order here is the ordinal order
        /// load() reads in, so moving a name means moving its read as well.
        /// </summary>
        const string Columns = "ContactID,VenueID,Title,FirstName,LastName,Email,Cell,TellHome,TellWork,FaxHome,Address,AddressCity,AddressCode," +
            "AddressProvince,AddressCountry,Nationality,IdentityNumber,PassPortNumber,BirthDate,AnniversaryDate,CarReg,Position,SpecialRequirements," +
            "CCardType,CCardNumber,CCardHolderName,CCardExpMonth,CCardExpYear,CCardCVVCode,CompanyID,IsBlackListed,IsCRSContact,UserText1,UserText2";

        /// <summary>
        /// Key of the stored row. It stays -1 until load() finds a row or save() inserts one, and
        /// both methods treat any value of zero or less as not stored.
        /// </summary>
        public int Row_ContactID = -1;
        /// <summary>
        /// ContactID, VenueID and CompanyID go through SQLSetIdParm on save, so a negative value is
        /// written as NULL and a NULL is read back as -1. A 0 is written and read as 0.
        /// </summary>
        public int ContactID = -1;
        public int VenueID = -1;
        public string Title = "";
        public string FirstName = "";
        public string LastName = "";
        public string Email = "";
        public string Cell = "";
        public string TellHome = "";
        public string TellWork = "";
        public string FaxHome = "";
        public string Address = "";
        public string AddressCity = "";
        public string AddressCode = "";
        public string AddressProvince = "";
        public string AddressCountry = "";
        public string Nationality = "";
        public string IdentityNumber = "";
        public string PassPortNumber = "";
        /// <summary>
        /// The SQL Server datetime minimum serves as "no date". save() writes it as that date
        /// rather than as NULL, and load() turns both NULL and any earlier value into the same
        /// minimum, so an unset date survives a round trip unchanged.
        /// </summary>
        public DateTime BirthDate = SqlDateTime.MinValue.Value;
        public DateTime AnniversaryDate = SqlDateTime.MinValue.Value;
        public string CarReg = "";
        public string Position = "";
        public string SpecialRequirements = "";
        public string CCardType = "";
        public string CCardNumber = "";
        public string CCardHolderName = "";
        /// <summary>
        /// Expiry month and year default to 0 and are written as plain ints. load() clamps them, so
        /// a NULL column, which SQLGetId reads as -1, comes back as 0.
        /// </summary>
        public int CCardExpMonth;
        public int CCardExpYear;
        public string CCardCVVCode = "";
        public int CompanyID = -1;
        public bool IsBlackListed;
        /// <summary>
        /// New contacts default to being CRS contacts. load() replaces this with the stored bit,
        /// and SQLGetBoolean reads a NULL bit as false.
        /// </summary>
        public bool IsCRSContact = true;
        public string UserText1 = "";
        public string UserText2 = "";

        public string getDisplayName()
        {
            // Null parts count as empty and the result is trimmed, so FirstName "Ann" with an
            // empty LastName gives "Ann", and two empty names give "".
            return ((FirstName ?? "") + " " + (LastName ?? "")).Trim();
        }

        /// <summary>
        /// Returns false for an ID of zero or less and when no row matches, without changing any
        /// field in either case, so the object keeps what it held before. A database error is
        /// logged and rethrown, wrapped with the requested ID.
        /// </summary>
        public bool load(int pRow_ContactID)
        {
            if (pRow_ContactID <= 0)
                return false;
            try
            {
                using (SqlConnection lConn = SdlDB.newConnection())
                using (SqlCommand lCmd = new SqlCommand("SELECT " + Columns + " FROM SdContacts WHERE Row_ContactID=@Row_ContactID", lConn))
                {
                    lCmd.Parameters.Add("@Row_ContactID", SqlDbType.Int).Value = pRow_ContactID;
                    lConn.Open();
                    using (SqlDataReader dr = lCmd.ExecuteReader())
                    {
                        if (!dr.Read())
                            return false;
                        // i advances once per read, so each line below must follow Columns
                        // exactly. Reading one field out of turn shifts every later field by one.
                        int i = 0;
                        // The key is taken from the argument rather than the row, since Columns
                        // does not select it.
                        Row_ContactID = pRow_ContactID;
                        ContactID = SdlDB.SQLGetId(dr, i++);
                        VenueID = SdlDB.SQLGetId(dr, i++);
                        Title = SdlDB.SQLGetString(dr, i++);
                        FirstName = SdlDB.SQLGetString(dr, i++);
                        LastName = SdlDB.SQLGetString(dr, i++);
                        Email = SdlDB.SQLGetString(dr, i++);
                        Cell = SdlDB.SQLGetString(dr, i++);
                        TellHome = SdlDB.SQLGetString(dr, i++);
                        TellWork = SdlDB.SQLGetString(dr, i++);
                        FaxHome = SdlDB.SQLGetString(dr, i++);
                        Address = SdlDB.SQLGetString(dr, i++);
                        AddressCity = SdlDB.SQLGetString(dr, i++);
                        AddressCode = SdlDB.SQLGetString(dr, i++);
                        AddressProvince = SdlDB.SQLGetString(dr, i++);
                        AddressCountry = SdlDB.SQLGetString(dr, i++);
                        Nationality = SdlDB.SQLGetString(dr, i++);
                        IdentityNumber = SdlDB.SQLGetString(dr, i++);
                        PassPortNumber = SdlDB.SQLGetString(dr, i++);
                        BirthDate = SdlDB.SQLGetDateTime(dr, i++);
                        AnniversaryDate = SdlDB.SQLGetDateTime(dr, i++);
                        CarReg = SdlDB.SQLGetString(dr, i++);
                        Position = SdlDB.SQLGetString(dr, i++);
                        SpecialRequirements = SdlDB.SQLGetString(dr, i++);
                        CCardType = SdlDB.SQLGetString(dr, i++);
                        CCardNumber = SdlDB.SQLGetString(dr, i++);
                        CCardHolderName = SdlDB.SQLGetString(dr, i++);
                        // SQLGetId returns -1 for NULL, and Math.Max lifts that to 0, while a
                        // stored 7 stays 7.
                        CCardExpMonth = Math.Max(0, SdlDB.SQLGetId(dr, i++));
                        CCardExpYear = Math.Max(0, SdlDB.SQLGetId(dr, i++));
                        CCardCVVCode = SdlDB.SQLGetString(dr, i++);
                        CompanyID = SdlDB.SQLGetId(dr, i++);
                        IsBlackListed = SdlDB.SQLGetBoolean(dr, i++);
                        IsCRSContact = SdlDB.SQLGetBoolean(dr, i++);
                        UserText1 = SdlDB.SQLGetString(dr, i++);
                        UserText2 = SdlDB.SQLGetString(dr, i++);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The venue logged is whatever VenueID held when the error happened. That is the
                // previous value if the row was never read, or the loaded one if reading failed
                // part way.
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
                throw new Exception("Could not load contact " + pRow_ContactID, ex);
            }
        }

        /// <summary>Inserts the contact when it has no Row_ContactID yet, else updates it. Returns true when a row was written.</summary>
        public bool save()
        {
            string lSQL;
            // Any Row_ContactID of zero or less means insert. A positive one means update in
            // place, without first checking that the row still exists.
            if (Row_ContactID <= 0)
                lSQL = "INSERT INTO SdContacts (" + Columns + ") OUTPUT inserted.Row_ContactID VALUES (@" + Columns.Replace(",", ",@") + ")";
            else
                lSQL = "UPDATE SdContacts SET " + string.Join(",", Array.ConvertAll(Columns.Split(','), c => c + "=@" + c)) + " WHERE Row_ContactID=@Row_ContactID";
            try
            {
                using (SqlConnection lConn = SdlDB.newConnection())
                using (SqlCommand lCmd = new SqlCommand(lSQL, lConn))
                {
                    SqlParameterCollection p = lCmd.Parameters;
                    // Added on both paths. The INSERT text never refers to it; on the update path
                    // it selects the row to change.
                    p.Add("@Row_ContactID", SqlDbType.Int).Value = Row_ContactID;
                    p.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ContactID);
                    p.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                    // Strings are passed with pNullable true, so an empty field is stored as NULL.
                    // load() reads NULL back as "", so the value round-trips as "".
                    p.Add("@Title", SqlDbType.VarChar).Value = SdlDB.setStringPar(Title, true);
                    p.Add("@FirstName", SqlDbType.VarChar).Value = SdlDB.setStringPar(FirstName, true);
                    p.Add("@LastName", SqlDbType.VarChar).Value = SdlDB.setStringPar(LastName, true);
                    p.Add("@Email", SqlDbType.VarChar).Value = SdlDB.setStringPar(Email, true);
                    p.Add("@Cell", SqlDbType.VarChar).Value = SdlDB.setStringPar(Cell, true);
                    p.Add("@TellHome", SqlDbType.VarChar).Value = SdlDB.setStringPar(TellHome, true);
                    p.Add("@TellWork", SqlDbType.VarChar).Value = SdlDB.setStringPar(TellWork, true);
                    p.Add("@FaxHome", SqlDbType.VarChar).Value = SdlDB.setStringPar(FaxHome, true);
                    p.Add("@Address", SqlDbType.VarChar).Value = SdlDB.setStringPar(Address, true);
                    p.Add("@AddressCity", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressCity, true);
                    p.Add("@AddressCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressCode, true);
                    p.Add("@AddressProvince", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressProvince, true);
                    p.Add("@AddressCountry", SqlDbType.VarChar).Value = SdlDB.setStringPar(AddressCountry, true);
                    p.Add("@Nationality", SqlDbType.VarChar).Value = SdlDB.setStringPar(Nationality, true);
                    p.Add("@IdentityNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(IdentityNumber, true);
                    p.Add("@PassPortNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(PassPortNumber, true);
                    // SQLGetDateTime(object) here only clamps the value to the SQL Server minimum.
                    // It never yields DBNull, so these columns are always written with a date.
                    p.Add("@BirthDate", SqlDbType.DateTime).Value = SdlDB.SQLGetDateTime(BirthDate);
                    p.Add("@AnniversaryDate", SqlDbType.DateTime).Value = SdlDB.SQLGetDateTime(AnniversaryDate);
                    p.Add("@CarReg", SqlDbType.VarChar).Value = SdlDB.setStringPar(CarReg, true);
                    p.Add("@Position", SqlDbType.VarChar).Value = SdlDB.setStringPar(Position, true);
                    p.Add("@SpecialRequirements", SqlDbType.VarChar).Value = SdlDB.setStringPar(SpecialRequirements, true);
                    p.Add("@CCardType", SqlDbType.VarChar).Value = SdlDB.setStringPar(CCardType, true);
                    p.Add("@CCardNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(CCardNumber, true);
                    p.Add("@CCardHolderName", SqlDbType.VarChar).Value = SdlDB.setStringPar(CCardHolderName, true);
                    p.Add("@CCardExpMonth", SqlDbType.Int).Value = CCardExpMonth;
                    p.Add("@CCardExpYear", SqlDbType.Int).Value = CCardExpYear;
                    p.Add("@CCardCVVCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(CCardCVVCode, true);
                    p.Add("@CompanyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(CompanyID);
                    p.Add("@IsBlackListed", SqlDbType.Bit).Value = IsBlackListed;
                    p.Add("@IsCRSContact", SqlDbType.Bit).Value = IsCRSContact;
                    p.Add("@UserText1", SqlDbType.VarChar).Value = SdlDB.setStringPar(UserText1, true);
                    p.Add("@UserText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(UserText2, true);
                    lConn.Open();
                    if (Row_ContactID <= 0)
                    {
                        // ExecuteScalar returns the key from the OUTPUT clause and the object
                        // keeps it, so a second save() on the same object updates that row instead
                        // of inserting again.
                        Row_ContactID = Convert.ToInt32(lCmd.ExecuteScalar());
                        return Row_ContactID > 0;
                    }
                    // An update succeeds only when at least one row changed, so updating a
                    // Row_ContactID that no longer exists returns false.
                    return lCmd.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                // Unlike load(), save() never throws. The error is logged and the caller only sees
                // false.
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>The CRS row of the venue's PMS contact pContactID, or -1.</summary>
        public static int getRow_ContactID(int pContactID, int pVenueID)
        {
            // IDs of zero or less return -1 without opening a connection.
            if (pContactID <= 0)
                return -1;
            // Nothing here catches exceptions, so database errors reach the caller unwrapped and
            // unlogged.
            using (SqlConnection lConn = SdlDB.newConnection())
            using (SqlCommand lCmd = new SqlCommand("SELECT TOP 1 Row_ContactID FROM SdContacts WHERE ContactID=@ContactID AND VenueID=@VenueID", lConn))
            {
                lCmd.Parameters.Add("@ContactID", SqlDbType.Int).Value = pContactID;
                lCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                lConn.Open();
                // ExecuteScalar yields null when no row matches, and SQLGetId turns that into -1.
                return SdlDB.SQLGetId(lCmd.ExecuteScalar());
            }
        }
    }
}
