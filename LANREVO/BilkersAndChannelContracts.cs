/*
 * Holds two unrelated groups of database logic. SdlBilkers is a record that combines an SdBilkers
 * row with the SdContacts row it joins to through ContactID = Row_ContactID. It is loaded by
 * bilker ID, by contact row, or by contact and venue, and it is saved with an insert or an update
 * chosen by whether it already has a BilkerID. search finds matching IDs with one query and then
 * loads each hit again without photos. ChannelContracts records that a venue accepted a channel's
 * terms: it gives the terms URL, reads the client IP from the current web request, checks for and
 * upserts SdlContracts rows, and after a successful save sends notification mails on a background
 * thread.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;

namespace LANREVO
{
    [Serializable]
    public class SdlBilkers
    {
        public Bitmap Photo1
        {
            get { return mPhoto1; }
            set { mPhoto1 = value; }
        }
        public Bitmap Photo2
        {
            get { return mPhoto2; }
            set { mPhoto2 = value; }
        }
        public DateTime DateCreated
        {
            get { return mDateCreated; }
        }
        public string Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }
        public string Alias1
        {
            get { return mAlias1; }
            set { mAlias1 = value; }
        }
        public string Alias2
        {
            get { return mAlias2; }
            set { mAlias2 = value; }
        }
        public string Alias3
        {
            get { return mAlias3; }
            set { mAlias3 = value; }
        }
        public string Alias4
        {
            get { return mAlias4; }
            set { mAlias4 = value; }
        }
        public string Alias5
        {
            get { return mAlias5; }
            set { mAlias5 = value; }
        }
        public string VenueName
        {
            get { return mVenueName; }
            set { mVenueName = value; }
        }
        public string FirstName
        {
            get { return mFirstName; }
            set { mFirstName = value; }
        }
        public string LastName
        {
            get { return mLastName; }
            set { mLastName = value; }
        }
        public string IDNumber
        {
            get { return mIDNumber; }
            set { mIDNumber = value; }
        }
        public string PassPortNumber
        {
            get { return mPassPortNumber; }
            set { mPassPortNumber = value; }
        }
        public int BilkerID
        {
            get { return mBilkerID; }
            set { mBilkerID = value; }
        }
        public int Row_ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        public string CaseNumber
        {
            get { return mCaseNumber; }
            set { mCaseNumber = value; }
        }
        public string Offence
        {
            get { return mOffence; }
            set { mOffence = value; }
        }

        #region Private Variables
        private int mBilkerID = 0;
        private int mContactID = 0;
        private int mVenueID = 0;
        private string mCaseNumber = "";
        private string mOffence = "";
        private string mFirstName = "";
        private string mLastName = "";
        private string mIDNumber = "";
        private string mPassPortNumber = "";
        private string mVenueName = "";
        private string mAlias1 = "";
        private string mAlias2 = "";
        private string mAlias3 = "";
        private string mAlias4 = "";
        private string mAlias5 = "";
        private DateTime mDateCreated;
        private string mCategory = "";
        Bitmap mPhoto1 = null;
        Bitmap mPhoto2 = null;
        #endregion

        public SdlBilkers()
        {
        }

        /// <summary>
        /// Returns null for IDs of 0 or less; otherwise it returns a two-element array. An entry
        /// stays null when that photo is NULL or when no row matches. Errors are logged and
        /// rethrown, wrapped.
        /// </summary>
        public static Image[] getBilkImages(int pBilkerID)
        {
            Image[] imList = null;
            Image im = null;
            if (pBilkerID <= 0)
            {
                return imList;
            }

            imList = new Image[2];

            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string SqlSt = "SELECT SdBilkers.Photo1,SdBilkers.Photo2 FROM SdBilkers WHERE BilkerID=" + pBilkerID;
                conn.Open();
                SqlCommand cm = new SqlCommand(SqlSt, conn);
                dr = cm.ExecuteReader();

                if (dr.Read())
                {
                    //get the stream
                    if (!dr.IsDBNull(0))
                    {
                        // The bytes are decoded into a Bitmap through a MemoryStream; index 0 is
                        // Photo1 and index 1 is Photo2.
                        im = new Bitmap(new MemoryStream((byte[])dr.GetValue(0)));
                        imList[0] = im;
                    }
                    else
                    {
                        im = null;
                    }

                    if (!dr.IsDBNull(1))
                    {
                        im = new Bitmap(new MemoryStream((byte[])dr.GetValue(1)));
                        imList[1] = im;
                    }
                    else
                    {
                        im = null;
                    }
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker  (" + pBilkerID.ToString() + ")'s images...", err);
            }
            return imList;
        }
        #region Data Access
        /// <summary>
        /// Returns -1 when no row or a NULL ID is found, and the load overloads then return false
        /// without querying. Only the first matching row is used.
        /// </summary>
        private int getBilkerID(int pRow_ContactID)
        {
            int Bilk_ID = -1;
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string SqlSt = "SELECT BilkerID FROM SdBilkers WHERE ContactID = " + pRow_ContactID;
                conn.Open();
                SqlCommand cm = new SqlCommand(SqlSt, conn);
                dr = cm.ExecuteReader();
                if (dr.Read())
                {
                    Bilk_ID = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlBilkers : Error in Bilkers table, could not load BilkerID from table...", err);
            }
            return Bilk_ID;
        }
        /// <summary>
        /// Beware overloads: load(x) treats x as a contact row ID, while load(x, true) treats x as
        /// a BilkerID.
        /// </summary>
        public bool load(int pRow_ContactID)
        {
            int Bilk_ID = getBilkerID(pRow_ContactID);
            return load(Bilk_ID, true);
        }
        public bool load(int pContactID, int pVenueID)
        {
            // Converts the contact and venue pair into a contact row ID first, then follows the
            // same path as load(int).
            int Row_Contact = SdlContact.getRow_ContactID(pContactID, pVenueID);
            int Bilk_ID = getBilkerID(Row_Contact);
            return load(Bilk_ID, true);
        }
        /// <summary>
        /// Returns false for IDs of 0 or less and when no joined row exists. In both cases the
        /// fields keep their earlier values, and on success every field except the photos is
        /// replaced. Exceptions are logged and rethrown, wrapped.
        /// </summary>
        public bool load(int pBilkerID, bool pLoadImages)
        {
            if (pBilkerID <= 0)
            {
                return false;
            }
            bool loaded = false;
            string SqlSt;
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // The reader below relies on this column order, indexes 0 to 15, and the photo
                // columns become 16 and 17 only when pLoadImages is true.
                SqlSt = "SELECT SdBilkers.ContactID,SdBilkers.VenueID,(Select Name From SdVenues WHERE (VenueID = SdBilkers.VenueID)),SdContacts.FirstName, SdContacts.LastName, SdContacts.IdentityNumber, SdContacts.PassPortNumber,SdBilkers.CaseNumber,SdBilkers.Offence,SdBilkers.Alias1,SdBilkers.Alias2,SdBilkers.Alias3,SdBilkers.Alias4,SdBilkers.Alias5,SdBilkers.DateCreated,SdBilkers.Category";
                if (pLoadImages)
                {
                    SqlSt += ",SdBilkers.Photo1,SdBilkers.Photo2";
                }
                // Because of the inner join, a bilker whose ContactID does not match a contact row
                // does not load.
                SqlSt += " FROM SdBilkers INNER JOIN SdContacts ON SdBilkers.ContactID = SdContacts.Row_ContactID WHERE BilkerID=" + pBilkerID;
                conn.Open();
                SqlCommand cm = new SqlCommand(SqlSt, conn);
                dr = cm.ExecuteReader();

                if (dr.Read())
                {
                    loaded = true;
                    mBilkerID = pBilkerID;
                    // contactid may be null in the database, default to -1
                    mContactID = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
                    mVenueID = dr.IsDBNull(1) ? -1 : dr.GetInt32(1);
                    // The venue name comes from a subquery that returns NULL when no venue
                    // matches, which is shown as "Unspecified".
                    mVenueName = dr.IsDBNull(2) ? "Unspecified" : dr.GetString(2);
                    mFirstName = dr.IsDBNull(3) ? "" : dr.GetString(3);
                    mLastName = dr.IsDBNull(4) ? "" : dr.GetString(4);
                    mIDNumber = dr.IsDBNull(5) ? "" : dr.GetString(5);
                    mPassPortNumber = dr.IsDBNull(6) ? "" : dr.GetString(6);
                    mCaseNumber = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    mOffence = dr.IsDBNull(8) ? "" : dr.GetString(8);
                    mAlias1 = dr.IsDBNull(9) ? "" : dr.GetString(9);
                    mAlias2 = dr.IsDBNull(10) ? "" : dr.GetString(10);
                    mAlias3 = dr.IsDBNull(11) ? "" : dr.GetString(11);
                    mAlias4 = dr.IsDBNull(12) ? "" : dr.GetString(12);
                    mAlias5 = dr.IsDBNull(13) ? "" : dr.GetString(13);
                    // A NULL creation date becomes the time of loading.
                    mDateCreated = dr.IsDBNull(14) ? DateTime.Now : dr.GetDateTime(14);
                    mCategory = dr.IsDBNull(15) ? "" : dr.GetString(15);

                    // Columns 16 and 17 exist only when images were requested, so they are read
                    // only then. When a photo is NULL, mPhoto1 or mPhoto2 keeps its previous
                    // value.
                    if (pLoadImages)
                    {
                        //get the stream
                        Bitmap im = null;
                        if (!dr.IsDBNull(16))
                        {
                            im = new Bitmap(new MemoryStream((byte[])dr.GetValue(16)));
                            mPhoto1 = im;
                        }
                        im = null;
                        if (!dr.IsDBNull(17))
                        {
                            im = new Bitmap(new MemoryStream((byte[])dr.GetValue(17)));
                            mPhoto2 = im;
                        }
                    }
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker  (" + pBilkerID.ToString() + ")'s details...", err);
            }
            return loaded;
        }
        public static SdlBilkers[] loadAll()
        {
            return search("", "", "", "", "", "", "", "");
        }
        /// <summary>
        /// All eight arguments must be non-null, because each one is trimmed; a null one ends in
        /// the wrapped exception below. Returns null, not an empty array, when nothing matches.
        /// </summary>
        public static SdlBilkers[] search(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber)
        {
            SdlBilkers mSdlBilker = null;
            SdlBilkers[] BilkerDetails = null;
            string SqlSt;
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                SqlSt = "SELECT BilkerID FROM SdBilkers, SdContacts";
                bool notFirst = false;
                // The filters have an order of precedence: an ID number alone decides the search,
                // otherwise a passport number, otherwise a case number. Only when all three are
                // blank are name, nationality, offence and category combined with AND.
                if (pIDNumber.Trim() != "")
                {
                    if (notFirst)
                    {
                        SqlSt += " AND";
                    }
                    else
                    {
                        SqlSt += " WHERE";
                    }
                    notFirst = true;
                    SqlSt += " SdContacts.IdentityNumber=@IDNumber";
                }
                else if (pPassportNumber.Trim() != "")
                {
                    if (notFirst)
                    {
                        SqlSt += " AND";
                    }
                    else
                    {
                        SqlSt += " WHERE";
                    }
                    notFirst = true;
                    SqlSt += " SdContacts.PassPortNumber=@PassportNumber";
                }
                else if (pCaseNumber.Trim() != "")
                {
                    if (notFirst)
                    {
                        SqlSt += " AND";
                    }
                    else
                    {
                        SqlSt += " WHERE";
                    }
                    notFirst = true;
                    SqlSt += " CaseNumber=@CaseNumber";
                }
                else
                {
                    if (pFirstName.Trim() != "")
                    {
                        if (notFirst)
                        {
                            SqlSt += " AND";
                        }
                        else
                        {
                            SqlSt += " WHERE";
                        }
                        notFirst = true;
                        // Names match by prefix; for example, "Sm" finds "Smith". The offence
                        // filter below matches anywhere in the text.
                        SqlSt += " SdContacts.FirstName LIKE @FirstName + '%'";
                    }
                    if (pLastName.Trim() != "")
                    {
                        if (notFirst)
                        {
                            SqlSt += " AND";
                        }
                        else
                        {
                            SqlSt += " WHERE";
                        }
                        notFirst = true;
                        SqlSt += " SdContacts.LastName LIKE @LastName + '%'";
                    }
                    // "<Unspecified>" for nationality and "All" for category mean no filter. A
                    // nationality filter matches either the nationality or the address country.
                    if ((pNationality.Trim() != "" && pNationality.Trim() != "<Unspecified>"))
                    {
                        if (notFirst)
                        {
                            SqlSt += " AND";
                        }
                        else
                        {
                            SqlSt += " WHERE";
                        }
                        notFirst = true;
                        SqlSt += " (SdContacts.Nationality=@Nationality OR SdContacts.AddressCountry=@Nationality)";
                    }
                    if (pOffenceDescription.Trim() != "")
                    {
                        if (notFirst)
                        {
                            SqlSt += " AND";
                        }
                        else
                        {
                            SqlSt += " WHERE";
                        }
                        notFirst = true;
                        SqlSt += " Offence LIKE '%' + @Offence + '%'";
                    }
                    if (pCategory.Trim() != "" && pCategory.Trim() != "All")
                    {
                        if (notFirst)
                        {
                            SqlSt += " AND";
                        }
                        else
                        {
                            SqlSt += " WHERE";
                        }
                        notFirst = true;
                        SqlSt += " Category=@Category";
                    }
                }
                // The join condition always comes last, so notFirst only decides whether it starts
                // the WHERE clause or is appended with AND. With only a last name given, the query
                // ends "WHERE SdContacts.LastName LIKE @LastName + '%' AND
                // SdBilkers.ContactID=SdContacts.Row_ContactID"; with no filters, as in loadAll,
                // only the join remains.
                if (notFirst)
                {
                    SqlSt += " AND";
                }
                else
                {
                    SqlSt += " WHERE";
                }
                SqlSt += " SdBilkers.ContactID=SdContacts.Row_ContactID";

                conn.Open();
                SqlCommand cm = new SqlCommand(SqlSt, conn);
                // Every parameter is added whether or not the query uses it. The values are passed
                // untrimmed, although the checks above trim them.
                cm.Parameters.AddWithValue("@IDNumber", pIDNumber);
                cm.Parameters.AddWithValue("@PassportNumber", pPassportNumber);
                cm.Parameters.AddWithValue("@CaseNumber", pCaseNumber);
                cm.Parameters.AddWithValue("@FirstName", pFirstName);
                cm.Parameters.AddWithValue("@LastName", pLastName);
                cm.Parameters.AddWithValue("@Nationality", pNationality);
                cm.Parameters.AddWithValue("@Offence", pOffenceDescription);
                cm.Parameters.AddWithValue("@Category", pCategory);
                dr = cm.ExecuteReader();

                while (dr.Read())
                {
                    mSdlBilker = new SdlBilkers();
                    // Each hit is loaded again without photos through load, which opens its own
                    // connection. A hit whose joined row cannot be loaded is left out.
                    if (mSdlBilker.load(SdlDB.SQLGetId(dr, 0), false))
                    {
                        addBilkerToBilkerArray(mSdlBilker, ref BilkerDetails);
                    }
                }

                dr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker details...", err);
            }
            return BilkerDetails;
        }

        /// <summary>
        /// Grows the array by one on each call by copying it into a new array one element longer. A
        /// null array becomes a one-element array.
        /// </summary>
        private static void addBilkerToBilkerArray(SdlBilkers pBilk, ref SdlBilkers[] pBilks)
        {
            SdlBilkers[] lTemp = null;
            if (pBilks == null)
            {
                pBilks = new SdlBilkers[1];
                pBilks[0] = pBilk;
            }
            else
            {
                lTemp = new SdlBilkers[pBilks.Length + 1];
                for (int k = 0; k < pBilks.Length; k++)
                {
                    lTemp[k] = pBilks[k];
                }
                lTemp[pBilks.Length] = pBilk;
            }
            if (lTemp != null)
            {
                pBilks = lTemp;
            }
        }
        /// <summary>
        /// Returns false without touching the database unless both the venue ID and the contact ID
        /// are positive. Database errors are logged and also give false; unlike load, this method
        /// does not throw them.
        /// </summary>
        public bool save()
        {
            if (mVenueID <= 0)
            {
                return false;
            }
            if (mContactID <= 0)
            {
                return false;
            }
            SqlConnection conn = null;
            bool adding = false;
            try
            {
                conn = SdlDB.newConnection();
                string sqlPars;
                // A BilkerID below 1 means the row is new.
                if (mBilkerID < 1)
                {
                    adding = true;
                    // OUTPUT inserted.BilkerID returns the new key as the scalar result, so a
                    // later save of the same object updates this row instead of inserting another.
                    sqlPars = "Insert Into SdBilkers (ContactID,VenueID,CaseNumber,Offence,Alias1,Alias2,Alias3,Alias4,Alias5,Category,Photo1,Photo2) OUTPUT inserted.BilkerID Values (@ContactID,@VenueID,@CaseNumber,@Offence,@Alias1,@Alias2,@Alias3,@Alias4,@Alias5,@Category,@Photo1,@Photo2)";
                }
                else
                {
                    sqlPars = "Update SdBilkers Set ContactID=@ContactID,VenueID=@VenueID,CaseNumber=@CaseNumber,Offence=@Offence,Alias1=@Alias1,Alias2=@Alias2,Alias3=@Alias3,Alias4=@Alias4,Alias5=@Alias5,Category=@Category,Photo1=@Photo1,Photo2=@Photo2 Where BilkerID=@BilkerID";
                }

                SqlCommand cm = new SqlCommand(sqlPars, conn);
                conn.Open();

                cm.Parameters.Add("@ContactID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mContactID);
                cm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cm.Parameters.Add("@CaseNumber", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mCaseNumber, true);
                cm.Parameters.Add("@Offence", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mOffence, true);
                cm.Parameters.Add("@Alias1", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias1, true);
                cm.Parameters.Add("@Alias2", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias2, true);
                cm.Parameters.Add("@Alias3", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias3, true);
                cm.Parameters.Add("@Alias4", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias4, true);
                cm.Parameters.Add("@Alias5", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias5, true);
                cm.Parameters.Add("@Category", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mCategory, true);
                // Photos are encoded again as JPEG on every save. A null photo writes NULL, which
                // clears any stored image.
                if (Photo1 != null)
                {
                    MemoryStream im1 = new MemoryStream();
                    Photo1.Save(im1, System.Drawing.Imaging.ImageFormat.Jpeg);
                    byte[] imageBytes1 = im1.ToArray();
                    cm.Parameters.Add("@Photo1", System.Data.SqlDbType.VarBinary).Value = imageBytes1;
                }
                else
                {
                    cm.Parameters.Add("@Photo1", System.Data.SqlDbType.VarBinary).Value = DBNull.Value;
                }
                if (Photo2 != null)
                {
                    MemoryStream im2 = new MemoryStream();
                    Photo2.Save(im2, System.Drawing.Imaging.ImageFormat.Jpeg);
                    byte[] imageBytes2 = im2.ToArray();
                    cm.Parameters.Add("@Photo2", System.Data.SqlDbType.VarBinary).Value = imageBytes2;
                }
                else
                {
                    cm.Parameters.Add("@Photo2", System.Data.SqlDbType.VarBinary).Value = DBNull.Value;
                }
                // Always added, although only the update statement refers to @BilkerID.
                cm.Parameters.Add("@BilkerID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBilkerID);

                if (adding)
                {
                    mBilkerID = (int)cm.ExecuteScalar();
                }
                else
                {
                    cm.ExecuteNonQuery();
                }

                conn.Close();
                return true;
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, mVenueID, SdlDB.LogType.System);
                return false;
            }
        }
        #endregion
    }//END Class

    #region cmReport classes
    /// <summary>
    /// Static helpers for venues accepting a channel's contract terms; no instance state is kept.
    /// </summary>
    public class ChannelContracts
    {
        #region Public Methods

        /// <summary>
        /// Gets the Contract URL linked with a ChannelID e.g. Expedia
        /// </summary>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static string GetContractUrl(int pChannelID)
        {
            // Channel 157 and channel 84 each have their own URL, and the seven grouped channels
            // share one terms page. Any other channel gets about:blank, an empty page.
            switch (pChannelID)
            {
                case 157: return "https://www.lordalia.example/emeacontracts.html";                  // Expedia Group

                case 84: return "https://join.booking.com/build-group/partner.html?aid=YOUR_AFFILIATE_ID";   // Booking Group

                case 1:                                                                             // ccHotels
                case 11:                                                                            // Hudini
                case 12:                                                                            // HotelBeds-Active8Latin
                case 42:                                                                            // Travco
                case 52:                                                                            // STS-TUI
                case 156:                                                                           // HotelBeds - INTERNAL
                case 293:                                                                           // HotelBeds-TDWater
                    return "https://www.lordalia.example/TermsAndConditions.html";

                default: return "about:blank";
            }
        }

        /// Gets the client's ip address who accepted/(or declined) the contract agreement.
        public static string GetClientIPAddress()
        {
            // The first address in X-Forwarded-For is used; for example, "A, B" gives "A", and the
            // Trim below removes spaces left by the split. Without that header REMOTE_ADDR is
            // used. Any failure, such as having no current HttpContext, and any empty result both
            // give "0".
            string ip = string.Empty;

            try
            {
                var httpContext = System.Web.HttpContext.Current;

                var forwardedForIpAddress = httpContext.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if (!string.IsNullOrEmpty(forwardedForIpAddress))
                {
                    string[] splitString = forwardedForIpAddress.Split(',');
                    if (splitString.Length > 0)
                        ip = splitString[0];
                }
                else
                {
                    ip = httpContext.Request.ServerVariables["REMOTE_ADDR"];
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(
                    "Failed to retrieve IP from the HttpContext:" + ex,
                    -1,
                    SdlDB.LogType.System,
                    false);

                ip = "0";
            }

            if (string.IsNullOrEmpty(ip)) ip = "0";

            return ip.Trim();
        }

        /// <summary>
        /// Returns True if the the pChannelID agreement exists. 
        /// </summary>
        /// <param name="pVenueID">Venue ID</param>
        /// <param name="pChannelID">Channel ID</param>
        /// <returns></returns>
        public static bool GetContractAgreement(int pVenueID, int pChannelID)
        {
            bool retVal = false;

            SqlConnection conn = SdlDB.newConnection();

            try
            {
                string SqlSt;

                // 1. Count if the channel has an existing agreement
                SqlSt = " WHERE VenueID=" + pVenueID + " AND ChannelID=" + pChannelID;
                retVal = SdlDB.countRows("SdlContracts", SqlSt, conn) > 0;
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlContracts : Error in SdlContracts table, could not Count Contracts...", err);
            }
            finally
            {
                // The connection is closed only if it was left open.
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Saves the record of the Channel Manager's contract with the property
        /// </summary>
        /// <param name="pContractDetails"></param>
        /// <returns></returns>
        public static bool SaveContractAgreement(ContractDetailsStruct pContractDetails)
        {
            bool isSaved = false;

            SqlConnection conn = SdlDB.newConnection();

            string SqlSt = string.Empty;

            string sqlWhereClause = " WHERE VenueID=" + pContractDetails.VenueID + " AND ChannelID=" + pContractDetails.ChannelID;

            try
            {
                // determine if there is an existing Agreement
                if (SdlDB.countRows("SdlContracts", sqlWhereClause, conn) <= 0)
                {
                    SqlSt = "INSERT INTO SdlContracts (VenueID, ChannelID, DateAccepted, IPAddress) " +
                            "VALUES ( @VenueID ,@ChannelID ,@DateAccepted ,@IPAddress)";
                }
                else
                {
                    SqlSt = "UPDATE SdlContracts SET  VenueID=@VenueID," +
                                                    "ChannelID=@ChannelID," +
                                                    "DateAccepted=@DateAccepted," +
                                                    "IPAddress=@IPAddress" + sqlWhereClause;
                }

                conn.Open();
                using (SqlCommand cm = new SqlCommand(SqlSt, conn))
                {
                    cm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = pContractDetails.VenueID;
                    cm.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = pContractDetails.ChannelID;
                    cm.Parameters.Add("@DateAccepted", System.Data.SqlDbType.DateTime).Value = pContractDetails.DateAccepted;
                    cm.Parameters.Add("@IPAddress", System.Data.SqlDbType.Text).Value = pContractDetails.IP_Address;

                    // True only when at least one row was affected, and only then are the mails
                    // started.
                    isSaved = (cm.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("SdlContracts : Error in SdlContracts table, could not Save Contract...", err);
            }
            finally
            {
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            if (isSaved)
            {
                // The mails run on their own thread, so this method returns without waiting for
                // them. A mail failure never changes its result.
                sendEmailsInThread(pContractDetails);
            }

            return isSaved;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The thread marks itself as a background thread, so it does not keep the process alive,
        /// and it runs at below-normal priority. The struct is captured as a copy.
        /// </summary>
        private static void sendEmailsInThread(ContractDetailsStruct pContractDetails)
        {
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                System.Threading.Thread.CurrentThread.IsBackground = true;
                System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;
                sendEmails(pContractDetails);
            });
            t.Start();
        }
        private static void sendEmails(ContractDetailsStruct pContractDetails)
        {
            // The venue mail follows only when the integrator mail returns true, which happens
            // only for channel 157. Other channels get no mail at all.
            if (sendContractEmailToIntegrator(pContractDetails))
            {
                sendContractEmailToVenue(pContractDetails.VenueID, pContractDetails.ChannelID);
            }
        }
        /// <summary>
        /// Returns false without sending for any channel other than 157. It also returns false when
        /// any lookup or the SMTP send throws, and in that case the error is logged.
        /// </summary>
        private static bool sendContractEmailToIntegrator(ContractDetailsStruct pContractDetails)
        {
            string to = string.Empty;
            string subject = string.Empty;
            string body = string.Empty;

            try
            {
                // get the Venue's admin details from database
                SdlVenue mVenue = SdlVenues.getVenue(pContractDetails.VenueID);
                string ChaName = SdlChannels.GetName(pContractDetails.ChannelID);
                int channelID = pContractDetails.ChannelID;

                if (channelID == (int)CommunicationEnums.ChannelIDs.Expedia)  //157
                {
                    to = "integrator@partner.example";
                    subject = "A Lordalia client has accepted the Expedia Partner Terms & Conditions";
                    // The country sentence is included only when a country name was found;
                    // otherwise the body states just the room count.
                    string CountryName = (SdlCountries.CountryGet(mVenue.PhysicalCountryID).Name) ?? "";
                    string CountryLocation = !string.IsNullOrEmpty(CountryName) ? CountryName : "";                    
                    body = "A Lordalia client has has agreed to the Expedia Partner Terms & Conditions.\n\n";
                    body += !string.IsNullOrEmpty(CountryLocation) ? 
                        "The property is located in " + CountryLocation + " and has " + mVenue.Rooms + " rooms/units." :
                        "The property has "+ mVenue.Rooms + " rooms/units.";
                    body += "\n\nThe Terms & Conditions have been emailed to them.";
                    body += "\n\n\nAttached is information about the property, with additional information given here:";
                    body += "\n\nProperty name: " + mVenue.Name;
                    // The date and time follow the default DateTime string format of the server's
                    // culture.
                    body += "\n\nDate and Time accepted: " + pContractDetails.DateAccepted;
                    body += "\n\nProperty Address: " + mVenue.PhysicalAddress;
                    body += "\n\nOwners Name(s): " + mVenue.AdminFirstname + " " + mVenue.AdminLastname;
                    body += "\n\nProperty Tel: " + mVenue.AdminTell + (!string.IsNullOrEmpty(mVenue.AdminCell) ? "\n\nCell:" + mVenue.AdminCell : "") + (!string.IsNullOrEmpty(mVenue.AdminEmail) ? "\n\nEmail: " + mVenue.AdminEmail : "");
                    body += "\n\nIP Address: " + pContractDetails.IP_Address;
                    body += "\n\nReservation Cancellation Terms & Conditions:\n\n" + mVenue.WebCancellationPolicy;
                }
                else
                {
                    return false;//email otas will be sent from the venue itself
                }
                sendEmail(to, subject, body, null);
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(
                    "Email error : \n" + err,
                    -1,
                    SdlDB.LogType.System,
                    false);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns false when the venue has no admin e-mail or the channel is not 157. Exceptions
        /// are logged and also give false.
        /// </summary>
        private static bool sendContractEmailToVenue(int pVenueID, int pChannelID)
        {
            string to = string.Empty;
            string subject = string.Empty;
            string body = string.Empty;
            try
            {
                // get the Venue's admin details from database
                SdlVenue mVenue = SdlVenues.getVenue(pVenueID);
                if (String.IsNullOrEmpty(mVenue.AdminEmail)) { return false; }
                string otaName = SdlChannels.GetName(pChannelID);
                // A name containing "- All Channels" is cut before its first hyphen; for example,
                // "X - All Channels" becomes "X ".
                if (otaName.Contains("- All Channels"))
                {
                    otaName = otaName.Substring(0, otaName.IndexOf('-'));
                }

                to = mVenue.AdminEmail;
                subject += "Thank you for your application to join " + otaName;
                // The body opens with the subject line.
                body = subject + "\n\n";

                if (pChannelID == (int)CommunicationEnums.ChannelIDs.Expedia)  //157
                {
                    body += "Your application has been sent to Lordalia who will inform " + otaName;
                    body += "\n\n'What happens next?'";
                    body += "\n\nA representative of " + otaName + " will contact you to start the process to list your property.";
                    body += "\n\nThe " + otaName + " representative will assist you with the preparation of the " + otaName + " profile for your property.";
                    body += "\n\nWhen your " + otaName + " profile is ready, Lordalia will connect your system to " + otaName + ". You will start receiving bookings and automatically update availability and rates to " + otaName + ".";
                    body += "\n\nPlease do not hesitate to contact us should you have any questions.";
                }
                else
                {
                    return false;
                }
                body += "\n\nYou can find the Terms & Conditions which you have just agreed to here " + GetContractUrl(pChannelID);
                //email to venue's admin don't send an attachment
                sendEmail(to, subject, body, string.Empty);
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(
                    "Email error : \n" + err,
                    -1,
                    SdlDB.LogType.System,
                    false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns silently when there is no recipient or body, and it uses a default subject when
        /// none is given. SMTP errors from Send are not caught here; both callers catch them.
        /// </summary>
        private static void sendEmail(string pTo, string pSubject, string pBody, string pPathToAttachment, bool pIsHtml = false)
        {
            if (string.IsNullOrEmpty(pTo)) { return; }
            if (string.IsNullOrEmpty(pBody)) { return; }
            if (string.IsNullOrEmpty(pSubject)) { pSubject = "Lordalia"; }
            // The signature is appended to every mail. Every \n is then turned into \r\n, the line
            // ending that plain-text mail uses.
            pBody += "\n\nKind Regards,\nLordalia Support\n\nSupport:  +00 (0) 00 000 0000\nFax:        +00 (0) 00 000 0001\nWeb:        www.lordalia.example";
            pBody = pBody.Replace("\n", "\r\n");
            System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage(
                "support@lordalia.example",
                pTo,
                pSubject,
                pBody);
            mail.IsBodyHtml = pIsHtml;
            System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
            // The SMTP host and credentials come from SdlDB settings.
            client.Host = SdlDB.APIHost;
            client.Credentials = new System.Net.NetworkCredential(SdlDB.APIUser, SdlDB.APIPass);
            try
            {
                // A missing attachment path is skipped, and a failure while attaching is only
                // logged, so the mail is still sent without the attachment.
                if (!string.IsNullOrEmpty(pPathToAttachment) && File.Exists(pPathToAttachment))
                {
                    mail.Attachments.Add(new System.Net.Mail.Attachment(pPathToAttachment));
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Exception caught while handling Attachment in sendEmail(): " + ex, -1, SdlDB.LogType.System, false);
            }

            client.Send(mail);
        }

        #endregion

        #region Structs

        /// <summary>
        /// A value type, so the copy that the mail thread captures cannot be changed by the caller
        /// afterwards.
        /// </summary>
        public struct ContractDetailsStruct
        {
            public int VenueID;
            public int ChannelID;
            public DateTime DateAccepted;
            public string IP_Address;
        };

        #endregion
    }
    #endregion
}
