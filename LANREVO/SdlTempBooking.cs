/*
 * Holds one pending reservation, made of guest details plus a list of ProductInfo lines, and moves
 * it between the TempReservation and TempRoom tables. Static methods act on a whole group of
 * reservations that share one VCSRefNum value. load reads the reservation row and then its rooms.
 * save inserts the row, takes the generated BookID and inserts each product under it.
 * UpdateBookingSaved flags the group Saved and calls SendBookingEmail, which loads every booking
 * and hands the list to the guest and venue senders, and these may call SendConfirmationSMS.
 * Database methods open their own connection, log failures, and rethrow them wrapped; the email
 * path logs without throwing.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using LanteLio;
using LanteLio.SdlSerial;

#endregion

namespace LANREVO
{
    /// <summary>
    /// An instance is linked to a database row only once save assigns mBookID or the caller sets
    /// BookID. load fills every other stored field but leaves BookID as it was, so calling save on
    /// a loaded object while BookID is still -1 inserts a fresh row.
    /// </summary>
    public class SdlTempBooking
    {
        /// <summary>
        /// One product line of a reservation, stored as a TempRoom row, with Adults mapped to the
        /// Pax column. Because it is a struct kept in an ArrayList, each item is boxed. A value
        /// read out of Products and then changed must be stored back into the list, or the change
        /// is lost. loadRooms fills NULL counts and IDs with -1, NULL money with zero and NULL
        /// dates with the current time.
        /// </summary>
        public struct ProductInfo
        {
            public int ProductID;
            public DateTime DateArrive;
            public DateTime DateDepart;
            public int Adults;
            public int Child1;
            public int Child2;
            public int Child3;
            public String Description;
            public decimal Amount;
            /// <summary>
            /// The email senders sum this over all lines. A sum of zero or less marks the booking
            /// provisional, switches the reference label, and shows a total row instead of the
            /// deposit-paid sentence.
            /// </summary>
            public decimal DepositAmount;
            /// <summary>
            /// Decides how a line appears in the emails. True lines are listed first, with dates
            /// and a guest count. False lines follow as the Adults count, the word of, and the
            /// description. A NULL IsAccommodation column loads as true, and SendConfirmationSMS
            /// sends nothing unless at least one line has this set.
            /// </summary>
            public bool IsAccom;

            public decimal DiscountAmount;
            public decimal AdultsAmount;
            public decimal ChildrensAmount;
            public int RateNameID;
            public string Remarks;
        }

        /// <summary>
        /// Result of GetReserType: Activity or BookNow from the first matching row's IsActivity
        /// flag, and None when no row exists or the flag is NULL.
        /// </summary>
        public enum ReserType
        {
            BookNow, Activity, None
        }

        /// <summary>
        /// Stays -1 until save inserts the reservation. save only inserts while this is zero or
        /// less and writes nothing otherwise, and saveRooms copies it into every TempRoom row it
        /// creates.
        /// </summary>
        private int mBookID = -1;
        private int mVenueID;
        private int mChannelID;
        private String mTitle;
        private String mLastName;
        private String mFirstName;
        private String mPhone;
        private String mCell;
        private String mAddress;
        private String mCity;
        private String mProvince;
        private String mCountry;
        private String mPostalCode;

        private String mEmail;
        private String mRemarks;
        /// <summary>
        /// Holds boxed ProductInfo values. saveRooms and the email code cast each item to
        /// ProductInfo, so an item of any other type raises an InvalidCastException at that point.
        /// </summary>
        private ArrayList mProducts;
        private DateTime mDateCreated;

        private String mETA;
        /// <summary>
        /// The group key: every static method here selects, updates or deletes TempReservation rows
        /// by this value. It is exposed through the VCFRefNum property.
        /// </summary>
        private String mVCSRefNum;

        private int mFromVenueID;
        private int mFromChannelID;
        private string mBusinessSource;

        private int mAccountID;
        private bool mSaved;

        private String mIDPassportNo = "";

        /// <summary>
        /// For a group, the email senders read this only from the first booking. It switches every
        /// accommodation line from a date range to a single on-date.
        /// </summary>
        private bool mIsActivity;
        #region "Class Construction"

        /// <summary>
        /// IDs start at -1 and strings at empty so that save can hand them straight to the SdlDB
        /// parameter helpers. mVCSTerminal and mBookedByName are not set here and stay null until
        /// their setters run. DateCreated takes the clock reading at construction.
        /// </summary>
        public SdlTempBooking()
        {
            this.mBookID = -1;
            this.mVenueID = -1;
            this.mChannelID = -1;
            this.mTitle = "";
            this.mLastName = "";
            this.mFirstName = "";
            this.mPhone = "";
            this.mCell = "";
            this.mAddress = "";
            this.mCity = "";
            this.mProvince = "";
            this.mCountry = "";
            this.mPostalCode = "";

            this.mEmail = "";
            this.mRemarks = "";
            this.mProducts = new ArrayList();
            this.mDateCreated = DateTime.Now;

            this.mETA = "";
            this.mVCSRefNum = "";

            this.mFromVenueID = -1;
            this.mFromChannelID = -1;
            this.mBusinessSource = "";

            this.mAccountID = -1;
            this.mSaved = false;

            this.mIDPassportNo = "";

            this.mIsActivity = false;
        }

        #endregion

        #region "Properties"

        public bool IsActivity
        {
            get { return mIsActivity; }
            set { mIsActivity = value; }
        }

        /// <summary>
        /// The five set-only properties that follow (CommDeducted, BookedByName, CommissionAmount,
        /// VCSTerminal, CommissionPerc) feed only the insert in save. load does not read their
        /// columns back, so a loaded object keeps whatever was set on it.
        /// </summary>
        private bool mCommDeducted;

        public bool CommDeducted
        {
            set
            {
                mCommDeducted = value;
            }
        }

        private string mBookedByName;
        public string BookedByName
        {
            set
            {
                mBookedByName = value;
            }
        }

        private decimal mCommissionAmount;

        public decimal CommissionAmount
        {
            set
            {
                mCommissionAmount = value;
            }
        }

        private string mVCSTerminal;

        public string VCSTerminal
        {
            set
            {
                mVCSTerminal = value;
            }
        }

        /// <summary>
        /// Sent to the database as SqlDbType.Real, a single-precision value matching this float
        /// field.
        /// </summary>
        private float mCommissionPerc;

        public float CommissionPerc
        {
            set
            {
                mCommissionPerc = value;
            }
        }

        /// <summary>
        /// Read-only here, and only load sets it, from the Saved column. save does not write that
        /// column; UpdateBookingSaved sets it in the database for a whole group at once.
        /// </summary>
        public bool Saved
        {
            get { return this.mSaved; }
        }

        public int AccountID
        {
            get { return this.mAccountID; }
            set { this.mAccountID = value; }
        }

        public String BusinessSource
        {
            get { return this.mBusinessSource; }
            set { this.mBusinessSource = value; }
        }

        public int FromVenueID
        {
            get { return this.mFromVenueID; }
            set { this.mFromVenueID = value; }
        }

        public int FromChannelID
        {
            get { return this.mFromChannelID; }
            set { this.mFromChannelID = value; }
        }

        public String ETA
        {
            get { return this.mETA; }
            set { this.mETA = value; }
        }

        /// <summary>
        /// save writes this value to the DateCreated column. load does not read that column, so a
        /// loaded object reports the time it was constructed.
        /// </summary>
        public DateTime DateCreated
        {
            get { return this.mDateCreated; }
            set { this.mDateCreated = value; }
        }

        public int BookID
        {
            get { return this.mBookID; }
            set { this.mBookID = value; }
        }

        public int VenueID
        {
            get { return this.mVenueID; }
            set { this.mVenueID = value; }
        }

        public int ChannelID
        {
            get { return this.mChannelID; }
            set { this.mChannelID = value; }
        }

        public String Title
        {
            get { return this.mTitle; }
            set { this.mTitle = value; }
        }

        public String LastName
        {
            get { return this.mLastName; }
            set { this.mLastName = value; }
        }

        public String FirstName
        {
            get { return this.mFirstName; }
            set { this.mFirstName = value; }
        }

        public String Phone
        {
            get { return this.mPhone; }
            set { this.mPhone = value; }
        }

        public String Cell
        {
            get { return this.mCell; }
            set { this.mCell = value; }
        }

        public String Address
        {
            get { return this.mAddress; }
            set { this.mAddress = value; }
        }

        public String City
        {
            get { return this.mCity; }
            set { this.mCity = value; }
        }

        public String Province
        {
            get { return this.mProvince; }
            set { this.mProvince = value; }
        }

        public String Country
        {
            get { return this.mCountry; }
            set { this.mCountry = value; }
        }

        public String PostalCode
        {
            get { return this.mPostalCode; }
            set { this.mPostalCode = value; }
        }

        public String Email
        {
            get { return this.mEmail; }
            set { this.mEmail = value; }
        }

        public String Remarks
        {
            get { return this.mRemarks; }
            set { this.mRemarks = value; }
        }

        /// <summary>
        /// The setter stores the caller's list reference, so the caller and this object share the
        /// same list afterwards. load replaces it with the fresh list built by loadRooms.
        /// </summary>
        public ArrayList Products
        {
            get { return this.mProducts; }
            set { this.mProducts = value; }
        }

        /// <summary>
        /// Reads and writes mVCSRefNum, the value that the static group methods search on.
        /// </summary>
        public String VCFRefNum
        {
            get { return this.mVCSRefNum; }
            set { this.mVCSRefNum = value; }
        }

        public String IDPassportNo
        {
            get { return this.mIDPassportNo; }
            set { this.mIDPassportNo = value; }
        }

        #endregion

        #region "Data Access"

        /// <summary>
        /// Reads one TempReservation row into the fields, then replaces Products with that
        /// booking's TempRoom rows. A pBookID of zero or less returns at once with nothing changed.
        /// If no row matches, the fields keep their previous values but Products is still replaced,
        /// normally with an empty list. BookID itself is never assigned here.
        /// </summary>
        public void load(int pBookID)
        {
            SqlDataReader dr;
            SqlConnection dbCon = SdlDB.newConnection();

            // The connection above has only been created, not opened, so this early return leaves
            // nothing open.
            if (pBookID <= 0)
            {
                return;
            }

            try
            {
                // The reader ordinals below follow this column order exactly. A column added or
                // moved here must be matched in every ordinal that follows.
                String sql = "SELECT VenueID,Title,LastName,FirstName,Phone,Cell,Email,Address,City,Province,PostalCode,Country,Remarks,ETA,VCSRefNum,ChannelID,FromVenueID,BusinessSource,AccountID,Saved,FromChannelID,IsActivity,IDPassportNo " +
                             "FROM TempReservation WHERE BookID=" + pBookID;

                dbCon.Open();
                SqlCommand cmd = new SqlCommand(sql, dbCon);
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    this.mVenueID = SdlDB.SQLGetId(dr, 0);

                    this.mTitle = dr.IsDBNull(1) ? "" : dr.GetString(1);
                    this.mLastName = dr.IsDBNull(2) ? "" : dr.GetString(2);
                    this.mFirstName = dr.IsDBNull(3) ? "" : dr.GetString(3);
                    this.mPhone = dr.IsDBNull(4) ? "" : dr.GetString(4);
                    this.mCell = dr.IsDBNull(5) ? "" : dr.GetString(5);
                    this.mEmail = dr.IsDBNull(6) ? "" : dr.GetString(6);
                    this.mAddress = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    this.mCity = dr.IsDBNull(8) ? "" : dr.GetString(8);
                    this.mProvince = dr.IsDBNull(9) ? "" : dr.GetString(9);

                    this.mPostalCode = dr.IsDBNull(10) ? "" : dr.GetString(10);
                    this.mCountry = dr.IsDBNull(11) ? "" : dr.GetString(11);
                    this.mRemarks = dr.IsDBNull(12) ? "" : dr.GetString(12);
                    // A NULL ETA loads as 12:00 rather than as an empty string, so a reloaded
                    // booking always carries a time string.
                    this.mETA = dr.IsDBNull(13) ? "12:00" : dr.GetString(13);
                    this.mVCSRefNum = dr.IsDBNull(14) ? "" : dr.GetString(14);
                    this.mChannelID = SdlDB.SQLGetId(dr, 15);
                    this.mFromVenueID = SdlDB.SQLGetId(dr, 16);
                    this.mBusinessSource = dr.IsDBNull(17) ? "" : dr.GetString(17);
                    this.mAccountID = SdlDB.SQLGetId(dr, 18);
                    // Saved is read without a NULL test, so the row must hold a value. A NULL
                    // raises an exception that reaches the catch below and is rethrown wrapped.
                    this.mSaved = dr.GetBoolean(19);
                    this.mFromChannelID = SdlDB.SQLGetId(dr, 20);
                    // A NULL IsActivity loads as false.
                    this.mIsActivity = !dr.IsDBNull(21) && dr.GetBoolean(21);

                    this.mIDPassportNo = dr.IsDBNull(22) ? "" : dr.GetString(22);
                }
                dr.Close();
                dbCon.Close();

                // The reservation connection is closed before loadRooms opens its own, so the two
                // reads never share a connection.
                this.mProducts = loadRooms(pBookID);
            }
            catch (Exception ex)
            {
                dbCon.Close();

                // mVenueID is logged as it stands at the moment of failure, which is the previous
                // value if the row had not been read yet.
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not read temp reservation " +
                                    "details...\n", ex);
            }
        }

        /// <summary>
        /// Returns every TempRoom row for the booking, in whatever order the server returns them,
        /// since there is no ORDER BY. An unknown BookID gives an empty list. Only load calls this.
        /// </summary>
        private ArrayList loadRooms(int pBookID)
        {
            SqlDataReader dr;
            ArrayList items = new ArrayList();
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                String sql = "SELECT ProductID,DateArrive ,DateDepart,Pax,Child1,Child2,Child3,Description,Amount,IsAccommodation,DepositAmount,AdultsAmount,ChildrensAmount," +
                             "DiscountAmount,RateNameID,Remarks FROM TempRoom WHERE BookID=" + pBookID;

                dbCon.Open();
                SqlCommand cmd = new SqlCommand(sql, dbCon);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ProductInfo mInfo;
                    mInfo.ProductID = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
                    // A NULL date falls back to the current time including its clock part, whereas
                    // saveRooms stores only the date part.
                    mInfo.DateArrive = dr.IsDBNull(1) ? DateTime.Now : dr.GetDateTime(1);
                    mInfo.DateDepart = dr.IsDBNull(2) ? DateTime.Now : dr.GetDateTime(2);
                    // NULL guest counts become -1 and keep that value. The email guest total and
                    // the SMS children total add these fields exactly as stored.
                    mInfo.Adults = dr.IsDBNull(3) ? -1 : dr.GetInt32(3);
                    mInfo.Child1 = dr.IsDBNull(4) ? -1 : dr.GetInt32(4);
                    mInfo.Child2 = dr.IsDBNull(5) ? -1 : dr.GetInt32(5);
                    mInfo.Child3 = dr.IsDBNull(6) ? -1 : dr.GetInt32(6);
                    mInfo.Description = dr.IsDBNull(7) ? "" : dr.GetString(7);
                    mInfo.Amount = dr.IsDBNull(8) ? decimal.Zero : dr.GetDecimal(8);
                    // A NULL IsAccommodation counts as an accommodation line.
                    mInfo.IsAccom = dr.IsDBNull(9) || dr.GetBoolean(9);
                    mInfo.DepositAmount = dr.IsDBNull(10) ? decimal.Zero : dr.GetDecimal(10);

                    mInfo.AdultsAmount = dr.IsDBNull(11) ? decimal.Zero : dr.GetDecimal(11);
                    mInfo.ChildrensAmount = dr.IsDBNull(12) ? decimal.Zero : dr.GetDecimal(12);
                    mInfo.DiscountAmount = dr.IsDBNull(13) ? decimal.Zero : dr.GetDecimal(13);
                    mInfo.RateNameID = dr.IsDBNull(14) ? -1 : dr.GetInt32(14);
                    mInfo.Remarks = dr.IsDBNull(15) ? "" : dr.GetString(15);
                    // Add boxes a copy of the struct, so reusing mInfo on the next pass does not
                    // change rows already added.
                    items.Add(mInfo);
                }
                dr.Close();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);

                throw new Exception("TempRoom : Error in TempRoom table, could not read room " +
                                    "details...\n", ex);
            }
            return items;
        }

        /// <summary>
        /// Inserts a new reservation and its products when BookID is zero or less, and returns the
        /// result of saveRooms. With a positive BookID it writes nothing and returns false. The
        /// header insert and the room inserts run on separate connections with no transaction. A
        /// room failure therefore leaves the reservation row, and any rooms already written, in
        /// place.
        /// </summary>
        public bool save()
        {
            bool wResult = false;
            SqlConnection dbCon = SdlDB.newConnection();

            if (this.mBookID <= 0)
            {
                // OUTPUT inserted.BookID makes the insert return the generated key as a one-row
                // result, which ExecuteScalar reads below.
                String sql = "INSERT INTO TempReservation " +
                    "( VenueID,Title,LastName,FirstName,Phone,Cell,Email,Address,City,Province,PostalCode,Country,Remarks,DateCreated,ETA,VCSRefNum,ChannelID,FromVenueID,BusinessSource," +
                    "AccountID,VCSTerminal,CommissionPerc,CommissionAmount,BookedByName,CommissionDeducted,FromChannelID,IsActivity,IDPassportNo) " +
                    "OUTPUT inserted.BookID " +
                    "VALUES (@VenueID,@Title,@LastName,@FirstName,@Phone,@Cell,@Email,@Address,@City,@Province,@PostalCode,@Country,@Remarks,@DateCreated,@ETA,@VCSRefNum," +
                    "@ChannelID,@FromVenueID,@BusinessSource,@AccountID,@VCSTerminal,@CommissionPerc,@CommissionAmount,@BookedByName,@CommissionDeducted,@FromChannelID,@IsActivity,@IDPassportNo)";

                dbCon.Open();
                SqlCommand cmd = new SqlCommand(sql, dbCon);

                // ID fields pass through SdlDB.SQLSetIdParm and text through SdlDB.setStringPar.
                // The boolean passed to setStringPar is false for LastName, Phone, ETA, VCSRefNum,
                // BusinessSource and IDPassportNo, and true for the other text columns.
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mVenueID);
                cmd.Parameters.Add("@Title", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mTitle, true);
                cmd.Parameters.Add("@LastName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mLastName, false);
                cmd.Parameters.Add("@FirstName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mFirstName, true);
                cmd.Parameters.Add("@Phone", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mPhone, false);
                cmd.Parameters.Add("@Cell", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mCell, true);
                cmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mEmail, true);
                cmd.Parameters.Add("@Address", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mAddress, true);
                cmd.Parameters.Add("@City", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mCity, true);
                cmd.Parameters.Add("@Province", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mProvince, true);
                cmd.Parameters.Add("@PostalCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mPostalCode, true);
                cmd.Parameters.Add("@Country", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mCountry, true);
                cmd.Parameters.Add("@Remarks", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mRemarks, true);
                cmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = this.mDateCreated;
                cmd.Parameters.Add("@ETA", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mETA, false);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mVCSRefNum, false);

                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mChannelID);
                cmd.Parameters.Add("@FromVenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mFromVenueID);
                cmd.Parameters.Add("@BusinessSource", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBusinessSource, false);

                cmd.Parameters.Add("@AccountID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mAccountID);

                cmd.Parameters.Add("@VCSTerminal", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mVCSTerminal, true);
                // The commission values, DateCreated and the two flags are sent as they are,
                // without the SdlDB helpers.
                cmd.Parameters.Add("@CommissionPerc", SqlDbType.Real).Value = mCommissionPerc;
                cmd.Parameters.Add("@CommissionAmount", SqlDbType.Money).Value = mCommissionAmount;

                cmd.Parameters.Add("@BookedByName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookedByName, true);
                cmd.Parameters.Add("@CommissionDeducted", SqlDbType.Bit).Value = mCommDeducted;
                cmd.Parameters.Add("@FromChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mFromChannelID);

                cmd.Parameters.Add("@IsActivity", SqlDbType.Bit).Value = mIsActivity;

                cmd.Parameters.Add("@IDPassportNo", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mIDPassportNo, false);

                try
                {
                    // The cast expects the returned key to be an int. The key is stored in mBookID
                    // straight away, so BookID stays set even if saveRooms fails afterwards.
                    mBookID = (int)cmd.ExecuteScalar();
                    // A returned key of zero or less counts as failure, and the room inserts are
                    // skipped.
                    wResult = (mBookID > 0);
                    dbCon.Close();
                }
                catch (Exception ex)
                {
                    dbCon.Close();

                    SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);

                    throw new Exception("Could not insert TempReservation info into database...\n", ex);
                }
                // Rooms are written only after the reservation has its key, because each TempRoom
                // row needs that key in its BookID column.
                if (wResult)
                    wResult = saveRooms();

                else
                    return false;
            }

            return wResult;
        }

        /// <summary>
        /// Inserts one TempRoom row per item of Products under the current BookID, all on one
        /// connection. It returns false when Products is null or empty, because the result starts
        /// false and only an insert sets it. It also returns false at the first insert that does
        /// not affect exactly one row, and rows inserted before it stay. An insert that throws is
        /// logged and rethrown wrapped.
        /// </summary>
        private bool saveRooms()
        {
            bool wResult = false;
            SqlConnection dbCon = SdlDB.newConnection();

            if (this.mProducts != null)
            {
                String sql = "INSERT INTO TempRoom " +
                             "( ProductID,DateArrive,DateDepart,Pax,Child1,Child2,Child3,Description,Amount,IsAccommodation,DepositAmount,BookID,DiscountAmount,AdultsAmount,ChildrensAmount,RateNameID,Remarks) VALUES " +
                             "(@ProductID,@DateArrive,@DateDepart,@Pax,@Child1,@Child2,@Child3,@Description,@Amount,@IsAccommodation,@DepositAmount,@BookID,@DiscountAmount,@AdultsAmount,@ChildrensAmount,@RateNameID,@Remarks)";
                try
                {
                    dbCon.Open();
                    foreach (ProductInfo mInfo in this.mProducts)
                    {
                        SqlCommand cmd = new SqlCommand(sql, dbCon);

                        cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.ProductID);
                        // Only the date part is stored, so a product arriving at 15:30 is saved at
                        // midnight of that day.
                        cmd.Parameters.Add("@DateArrive", SqlDbType.DateTime).Value = mInfo.DateArrive.Date;
                        cmd.Parameters.Add("@DateDepart", SqlDbType.DateTime).Value = mInfo.DateDepart.Date;
                        cmd.Parameters.Add("@Pax", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.Adults);
                        cmd.Parameters.Add("@Child1", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.Child1);
                        cmd.Parameters.Add("@Child2", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.Child2);
                        cmd.Parameters.Add("@Child3", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.Child3);
                        // Description is passed as it is, while Remarks goes through
                        // SdlDB.setStringPar.
                        cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = mInfo.Description;
                        cmd.Parameters.Add("@Amount", SqlDbType.Decimal).Value = mInfo.Amount;
                        cmd.Parameters.Add("@IsAccommodation", SqlDbType.Bit).Value = mInfo.IsAccom;
                        cmd.Parameters.Add("@DepositAmount", SqlDbType.Decimal).Value = mInfo.DepositAmount;
                        cmd.Parameters.Add("@BookID", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mBookID);

                        cmd.Parameters.Add("@DiscountAmount", SqlDbType.Decimal).Value = mInfo.DiscountAmount;
                        cmd.Parameters.Add("@AdultsAmount", SqlDbType.Decimal).Value = mInfo.AdultsAmount;
                        cmd.Parameters.Add("@ChildrensAmount", SqlDbType.Decimal).Value = mInfo.ChildrensAmount;
                        cmd.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdStr(mInfo.RateNameID);
                        cmd.Parameters.Add("@Remarks", SqlDbType.VarChar).Value = SdlDB.setStringPar(mInfo.Remarks, true);

                        wResult = (cmd.ExecuteNonQuery() == 1);
                        if (!wResult)
                            return false;
                    }
                    dbCon.Close();
                }
                catch (Exception ex)
                {
                    dbCon.Close();

                    SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);

                    throw new Exception("Could not insert TempReservation info into database...\n", ex);
                }
            }

            return wResult;
        }

        /// <summary>
        /// Removes a whole group by reference. Room rows go first, found through a subquery on
        /// TempReservation, and then the reservation rows. Rooms must go first because the subquery
        /// needs the reservation rows to find the BookIDs. Reservation rows are deleted only when
        /// at least one room row was, so reservations with no rooms are left in place. A null
        /// reference is searched as an empty string.
        /// </summary>
        public static void delete(string pVCSRef)
        {
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                var sql = "DELETE FROM TempRoom WHERE BookID IN (SELECT BookID FROM TempReservation WHERE " +
                    "VCSRefNum=@VCSRefNum)";
                dbCon.Open();
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRef ?? "";


                if (cmd.ExecuteNonQuery() > 0)
                {
                    sql = "DELETE FROM TempReservation WHERE VCSRefNum=@VCSRefNum";
                    cmd = new SqlCommand(sql, dbCon);
                    cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRef ?? "";
                    cmd.ExecuteNonQuery();
                }

                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not delete selected Reservation " +
                                    "details...\n", ex);
            }
        }

        /// <summary>
        /// Uses TOP 1 without ORDER BY, so in a group with mixed IsActivity values the row the
        /// server returns first decides the result. The NOLOCK hint reads without waiting on other
        /// transactions' locks, so uncommitted rows can be seen.
        /// </summary>
        public static ReserType GetReserType(string pVCSRefNum)
        {
            ReserType mReserType = ReserType.None;
            SqlDataReader dr;
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();

                var sql = "SELECT TOP 1 IsActivity FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRefNum ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        if (dr.GetBoolean(0))
                        {
                            mReserType = ReserType.Activity;
                        }
                        else
                        {
                            mReserType = ReserType.BookNow;
                        }
                    }
                }
                dr.Close();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not get BookIDs...\n", ex);
            }
            return mReserType;
        }

        /// <summary>
        /// Returns every BookID in the group, or an empty list when none match. SendBookingEmail
        /// loads one booking per ID in this order, and the first one drives names, currency and
        /// activity wording in the emails.
        /// </summary>
        public static List<int> GetBookIDs(string pVCSRefNum)
        {
            var mBookIDs = new List<int>();
            SqlDataReader dr;
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();
                var sql = "SELECT BookID FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRefNum ?? "";
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    mBookIDs.Add(dr.GetInt32(0));
                }
                dr.Close();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not get BookIDs...\n", ex);
            }
            return mBookIDs;
        }

        /// <summary>
        /// Moves every reservation from the old reference to the new one in a single statement, and
        /// does not report how many rows changed. Room rows need no change because they link by
        /// BookID.
        /// </summary>
        public static void UpdateVCSRef(string pOldVCSRefNum, string pNewVCSRefNum)
        {
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();
                var sql = "UPDATE TempReservation SET VCSRefNum=@NewVCSRefNum" +
                          "  WHERE VCSRefNum=@OldVCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@NewVCSRefNum", SqlDbType.VarChar).Value = pNewVCSRefNum ?? "";
                cmd.Parameters.Add("@OldVCSRefNum", SqlDbType.VarChar).Value = pOldVCSRefNum ?? "";
                cmd.ExecuteNonQuery();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception(
                    "TempReservation : Error in TempReservation table, could not update VCS reference...\n", ex);
            }
        }

        /// <summary>
        /// Sets WebResNumber on one reservation and returns true when a row changed. Negative IDs
        /// return false at once, while zero still reaches the update. Errors are logged and
        /// rethrown, with the ID and number in the message.
        /// </summary>
        public static bool UpdateWebResNumber(int pBookID, string pWebResNumber)
        {
            SqlConnection dbCon = SdlDB.newConnection();
            var wResult = false;

            if (pBookID < 0)
            {
                return false;
            }

            try
            {
                dbCon.Open();

                var sql = "UPDATE TempReservation SET WebResNumber=@WebResNumber" +
                          "  WHERE BookID=" + pBookID;
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@WebResNumber", SqlDbType.VarChar).Value = pWebResNumber ?? "";
                wResult = (cmd.ExecuteNonQuery() > 0);
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not update booking (BookID : " + pBookID +
                    ", Webresnumber : " + pWebResNumber + ")...\n", ex);
            }

            return wResult;
        }

        /// <summary>
        /// Builds one line per reservation in the group: the venue name, a dash, then WebResNumber.
        /// Under SQL Server's default setting, joining NULL to a string gives NULL. A reservation
        /// with no web number or no matching venue therefore yields NULL and is skipped. A null or
        /// empty reference returns null rather than an empty list, and callers test for both.
        /// </summary>
        public static List<string> GetWebResNumbers(string pVCSRef)
        {
            SqlConnection dbCon = SdlDB.newConnection();
            SqlDataReader dr;
            List<string> mWebReferences = new List<string>();

            if (string.IsNullOrEmpty(pVCSRef))
            {
                return null;
            }

            try
            {
                var sql = "SELECT (SELECT ven.Name FROM SdVenues AS ven (NOLOCK) WHERE ven.VenueID = tmp.VenueID) + ' - ' + tmp.WebResNumber FROM TempReservation AS tmp " +
                    "WITH (NOLOCK) WHERE tmp.VCSRefNum=@VCSRefNum";
                dbCon.Open();
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRef;
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                    {
                        // SendBookingEmailVenue later matches these lines by venue name, so the
                        // name prefix built in the query decides which venue message lists which
                        // line.
                        mWebReferences.Add(SdlDB.SQLGetString(dr, 0));
                    }
                }

                dr.Close();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not get WebResNumber (VCSRefNum : " +
                    pVCSRef + ")...\n", ex);
            }
            return mWebReferences;
        }

        /// <summary>
        /// Marks the whole group Saved and then sends its emails. SendBookingEmail catches and logs
        /// all of its own failures, so the catch below rethrows only failures of the update itself.
        /// </summary>
        public static void UpdateBookingSaved(string pVCSRefNum, String pCurrencyFormat)
        {
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();
                // SdlDB.SQLBoolean(true) is written into the SQL text as a literal; only the
                // reference is passed as a parameter.
                var sql = "UPDATE TempReservation SET Saved=" + SdlDB.SQLBoolean(true) + " WHERE VCSRefNum=@VCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRefNum ?? "";
                cmd.ExecuteNonQuery();
                dbCon.Close();

                // Runs only after the update has executed and the connection is closed, so an
                // email failure leaves Saved set.
                SendBookingEmail(pVCSRefNum, pCurrencyFormat);
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not update booking (VCS Reference " +
                    pVCSRefNum + ")...\n", ex);
            }
        }

        /// <summary>
        /// Sets the Emailed flag for the group. Errors are logged and swallowed, so a failure here
        /// leaves the emails sent and the flag unset without the caller learning of it.
        /// </summary>
        private static void updateBookingEmailed(string pVCSRefNum)
        {
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();
                var sql = "UPDATE TempReservation SET Emailed=" + SdlDB.SQLBoolean(true) +
                          " WHERE VCSRefNum=@VCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRefNum ?? "";
                cmd.ExecuteNonQuery();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
        }

        #endregion

        #region "Email"

        /// <summary>
        /// Loads every booking in the group and emails the guest, then each venue. Nothing is sent
        /// when no reservation in the group has a usable web reference line. Both calls log their
        /// own failures instead of throwing and return false on one, and the Emailed flag is set
        /// only when neither failed.
        /// </summary>
        public static void SendBookingEmail(string pReference, String pCurrencyFormat)
        {
            // Each pass of the loop below replaces this placeholder with a freshly loaded booking,
            // so every list entry is a separate object.
            var mTempBooking = new SdlTempBooking();
            var mBookingCol = new List<SdlTempBooking>();

            try
            {
                // GetBookIDs, GetWebResNumbers and load rethrow their failures wrapped, and these
                // end in the catch here. If any booking cannot be loaded, no email is sent.
                var mBookIDs = GetBookIDs(pReference);

                var mWebReferences = GetWebResNumbers(pReference);
                if (mWebReferences == null || mWebReferences.Count <= 0)
                {
                    return;
                }

                foreach (int mBookID in mBookIDs)
                {
                    mTempBooking = new SdlTempBooking();
                    mTempBooking.load(mBookID);

                    mBookingCol.Add(mTempBooking);
                }

                // The guest result is stored first so that the venue call below always runs. If
                // the venue call came after the && test, a failed guest message would skip the
                // venue messages.
                bool wGuestSent = SendBookingEmailGuest(pReference, pCurrencyFormat, mBookingCol, mWebReferences);
                if (SendBookingEmailVenue(pReference, pCurrencyFormat, mBookingCol, mWebReferences) && wGuestSent)
                    updateBookingEmailed(pReference);
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the inner exception inside load's wrapped error
                // does not reach the log.
                SdlDB.WriteLog("Emails could not be sent! \n " +
                "function SendBookingEmail() | " + ex.Message, -1, SdlDB.LogType.System, false);
            }
        }

        /// <summary>
        /// Sends one HTML message covering every booking in the group. It can also send a
        /// confirmation SMS. Name, venue, remarks, activity flag and contact details all come from
        /// the first booking. It returns true quietly when there are no bookings, no web references,
        /// or no guest email address, and false when the message could not be sent.
        /// </summary>
        public static bool SendBookingEmailGuest(string pReference, String pCurrencyFormat, List<SdlTempBooking> pBookings, List<string> pWebResNums)
        {
            // Declared outside the try so that the catch can log the first booking's venue,
            // reference and email.
            var mTempBooking = new SdlTempBooking();

            try
            {
                var mProducts = new ArrayList();
                bool wHasAttachment = false;
                string wBody = string.Empty;
                string wSender = string.Empty;
                string wFileName = string.Empty;
                bool wNoDeposit = false;
                string wHTMLTableResult = string.Empty;
                decimal wTotal = 0;
                decimal wTotalDeposit = 0;
                string wNAme = string.Empty;
                string wRemarks = string.Empty;

                if (pBookings == null || pBookings.Count <= 0)
                {
                    return true;
                }
                // From here on, the first booking supplies the name, venue, currency fallback,
                // activity flag, booking remarks and phone for the whole message.
                mTempBooking = pBookings[0];

                if (pWebResNums == null || pWebResNums.Count <= 0)
                {
                    return true;
                }

                // The address comes from the first TempReservation row for the reference, which
                // need not be the first booking in pBookings.
                var wGuestEmail = GetBookingEmail(pReference);
                if (string.IsNullOrEmpty(wGuestEmail))
                {
                    return true;
                }

                foreach (var mTempBook in pBookings)
                {
                    foreach (ProductInfo mRoom in mTempBook.Products)
                    {
                        mProducts.Add(mRoom);

                        // Each room remark gets a leading newline, so wRemarks is non-empty
                        // whenever the group has any products, even with blank remarks. For room
                        // remarks A and B it becomes a newline, A, a newline, then B.
                        wRemarks += "\n" + mRoom.Remarks;
                    }
                }

                if (string.IsNullOrEmpty(pCurrencyFormat))
                {
                    // An empty currency is taken from the first booking's venue and channel, and
                    // that one symbol is used for every line, even when the bookings are at
                    // different venues.
                    pCurrencyFormat = SdlVenues.GetCurrencySymbol(mTempBooking.VenueID, mTempBooking.ChannelID);
                }

                decimal mDeposit = 0;
                foreach (ProductInfo wProd in mProducts)
                {
                    mDeposit += wProd.DepositAmount;
                }
                // A sum of zero or less counts as no deposit. For deposits of 100 and -100, the
                // message says provisional.
                wNoDeposit = mDeposit <= 0;

                // wAttachDir first holds the folder. Once a match is found it holds the chosen
                // file's full path, which the Attachment below opens.
                var wAttachDir = "C:\\Websites\\BookNow\\Attachments";
                var wAttachFileName = "More Info.pdf";

                if (Directory.Exists(wAttachDir))
                {
                    var mDirInfo = new DirectoryInfo(wAttachDir);
                    // Only the first file that matches LO<VenueID>*.pdf is used. Files whose ID
                    // merely begins with the same digits, such as LO12.pdf for VenueID 1, are
                    // skipped.
                    var mFinfo = mDirInfo.GetFiles("LO" + mTempBooking.VenueID + "*.pdf");
                    foreach (FileInfo fInfo in mFinfo)
                    {
                        var wIDEnd = ("LO" + mTempBooking.VenueID).Length;
                        if (fInfo.Name.Length > wIDEnd && char.IsDigit(fInfo.Name[wIDEnd]))
                        {
                            continue;
                        }
                        wAttachDir = fInfo.FullName;

                        // The name shown in the mail is the text after the first underscore, when
                        // that underscore sits past index 1. For VenueID 7, LO7_Map.pdf is
                        // attached as Map.pdf, while LO7.pdf keeps the default name.
                        if (fInfo.Name.IndexOf("_", StringComparison.Ordinal) > 1)
                        {
                            wAttachFileName = fInfo.Name.Substring(fInfo.Name.IndexOf("_", StringComparison.Ordinal) + 1);
                        }
                        wHasAttachment = true;
                        break;
                    }
                }

                #region "Compose Email Body"

                // With an empty FirstName only LastName is used; otherwise the two names are
                // joined with a space.
                wNAme = mTempBooking.FirstName == "" ? mTempBooking.LastName : mTempBooking.FirstName + " " + mTempBooking.LastName;

                // Text from the booking is passed through WebUtility.HtmlEncode before it enters
                // the HTML body, so characters such as < and & display literally.
                wBody = wBody + "Dear " + WebUtility.HtmlEncode(wNAme) + "<br /><br />";

                if (wNoDeposit)
                {
                    wBody += "A provisional booking has been created.<br /><br />";
                }
                else
                {
                    wBody += "Your booking has been confirmed.<br /><br />";
                }

                if (pWebResNums != null && pWebResNums.Count > 0)
                {
                    wBody += "Lordalia References :<br />";

                    foreach (string mWebRef in pWebResNums)
                    {
                        wBody = wBody + WebUtility.HtmlEncode(mWebRef) + "<br />";
                    }

                    wBody += "<br />";
                }

                // The label follows the deposit state: Booking Reference when provisional, Payment
                // Reference when a deposit was taken.
                wBody = wBody + (wNoDeposit ? "Booking Reference : " : "Payment Reference : ") + WebUtility.HtmlEncode(pReference) + "<br /><br />";

                if (wHasAttachment)
                {
                    wBody += "<b>Please refer to the attached document for additional information.</b> <br /><br />";
                }

                wBody += "The details are as follows :<br />";
                wBody += "<table width=\"550px\" style=\"font-size : small;\"><tr style=\"background-color:#D9F9FF\" >";
                wBody += "<td width=\"85%\">Product Description</td><td width=\"15%\">Price</td>";
                wBody += "</td></tr>";

                wHTMLTableResult = "";
                wTotal = 0;

                // Two passes over the same list put accommodation lines before all other lines,
                // keeping list order within each kind, and both passes add to the same totals.
                foreach (ProductInfo mProduct in mProducts)
                {
                    if (mProduct.IsAccom)
                    {
                        wTotal += mProduct.Amount;
                        wTotalDeposit += mProduct.DepositAmount;

                        wHTMLTableResult += "<tr style=\"background-color:#E8E8E8\">";
                        // The first booking's IsActivity flag sets the date format for every
                        // accommodation line in the group: a single on-date for activities,
                        // otherwise a from-to range. The guest count adds Adults and the three
                        // child fields as stored.
                        wHTMLTableResult += "<td>" + WebUtility.HtmlEncode(mProduct.Description) + (mTempBooking.IsActivity ? 
                            " on " + mProduct.DateArrive.ToString("dd MMMM yyyy") : " from " + mProduct.DateArrive.ToString("dd MMMM yyyy") + 
                            " to " + mProduct.DateDepart.ToString("dd MMMM yyyy")) + " (" + (mProduct.Adults + mProduct.Child1 + mProduct.Child2 + mProduct.Child3) + " guests)" + "</td>";
                        wHTMLTableResult += "<td>" + pCurrencyFormat + " " + mProduct.Amount.ToString("0.00") + "</td>";
                        wHTMLTableResult += "</tr>";
                    }
                }

                foreach (ProductInfo mProduct in mProducts)
                {
                    if (!mProduct.IsAccom)
                    {
                        wTotal += mProduct.Amount;
                        wTotalDeposit += mProduct.DepositAmount;

                        wHTMLTableResult += "<tr style=\"background-color:#E8E8E8\">";
                        // Non-accommodation lines print Adults as a quantity, for example 2 of
                        // followed by the description, and show no dates.
                        wHTMLTableResult += "<td>" + mProduct.Adults + " of " + WebUtility.HtmlEncode(mProduct.Description) + "</td>";
                        wHTMLTableResult += "<td>" + pCurrencyFormat + " " + mProduct.Amount.ToString("0.00") + "</td>";
                        wHTMLTableResult += "</tr>";
                    }
                }

                wBody += wHTMLTableResult;

                // Only provisional bookings get a total row. Confirmed bookings get the
                // deposit-paid sentence after the table instead.
                if (wNoDeposit)
                {
                    wBody += "<tr style=\"background-color:#E8E8E8; font-weight:bold;\"><td align='right;'>Total</td><td>" + pCurrencyFormat + " " + wTotal.ToString("0.00") + "</td>" ;
                }

                wBody += "</table><br /><br />";

                if (!wNoDeposit)
                {
                    wBody = wBody + "Your deposit of " + pCurrencyFormat + " " + wTotalDeposit.ToString("0.00") + " has been paid.<br /><br />";
                }

                // Booking remarks come first, then the room remarks on the lines after them.
                // Newlines become line-break tags after encoding, so the breaks are kept while the
                // text stays escaped. Booking remark R with room remarks A and B comes out as R, a
                // blank line, A, then B.
                if (mTempBooking.Remarks != "" || wRemarks != string.Empty)
                {
                    var remarksBody = mTempBooking.Remarks != "" ?
                        WebUtility.HtmlEncode(mTempBooking.Remarks + "\n" + wRemarks).Replace("\n", "<br />") :
                        WebUtility.HtmlEncode(wRemarks).Replace("\n", "<br />");

                    wBody = wBody + "Remarks :<br />" + remarksBody + "<br /><br />";
                }

                wBody += "Please use the following details if you have a query or wish to change the booking in any way:" +
                         "<br /><br />";

                // The first booking's venue is loaded once and reused for bookings at the same
                // venue. Any other venue is loaded again for each of its bookings, so a venue with
                // several bookings in the group gets its contact block once per booking.
                var mMainVenue = new SdlVenue();
                mMainVenue.load(mTempBooking.VenueID, SdlDB.newConnection());
                foreach (SdlTempBooking mBooking in pBookings)
                {
                    SdlVenue mCurVenue = new SdlVenue();
                    if (mBooking.VenueID == mMainVenue.VenueID)
                    {
                        mCurVenue = mMainVenue;
                    }
                    else
                    {
                        mCurVenue.load(mBooking.VenueID, SdlDB.newConnection());
                    }

                    // A venue is listed only when it has an admin mobile or an admin email; a
                    // landline number alone does not qualify.
                    if (!String.IsNullOrEmpty(mCurVenue.AdminCell) || !string.IsNullOrEmpty(mCurVenue.AdminEmail))
                    {
                        wBody = wBody + WebUtility.HtmlEncode(mCurVenue.Name) + ":<br />";

                        if (!string.IsNullOrEmpty(mCurVenue.AdminFirstname) && !string.IsNullOrEmpty(mCurVenue.AdminLastname))
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mCurVenue.AdminFirstname) + " " + WebUtility.HtmlEncode(mCurVenue.AdminLastname) + "<br />";
                        }
                        else if (!string.IsNullOrEmpty(mCurVenue.AdminFirstname))
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mCurVenue.AdminFirstname) + "<br />";
                        }
                        else if (!string.IsNullOrEmpty(mCurVenue.AdminLastname))
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mCurVenue.AdminLastname) + "<br />";
                        }

                        if (!string.IsNullOrEmpty(mCurVenue.AdminTell))
                        {
                            wBody = wBody + "Tel: " + WebUtility.HtmlEncode(mCurVenue.AdminTell) + "<br />";
                        }

                        if (!string.IsNullOrEmpty(mCurVenue.AdminCell))
                        {
                            wBody = wBody + "After hours / Mobile: " + WebUtility.HtmlEncode(mCurVenue.AdminCell) + "<br />";
                        }

                        if (!string.IsNullOrEmpty(mCurVenue.AdminEmail))
                        {
                            wBody = wBody + "Email: " + WebUtility.HtmlEncode(mCurVenue.AdminEmail) + "<br />";
                        }
                        wBody += "<br />";
                    }
                }

                wBody +=
                    "We thank you for your reservation.<br /><b>(Please do not reply to this email as it is computer generated)</b>";

                #endregion

                MailMessage mMailMessage = null;
                MailAddress mMailFrom = null;
                MailAddress mMailTo = null;
                // The sender address is fixed and the same for every guest message.
                wSender = "info@booking.example";
                mMailFrom = new MailAddress(wSender);
                var mCC = new MailAddressCollection();

                var mAddInfo = true;

                if (!string.IsNullOrEmpty(wGuestEmail))
                {
                    mMailTo = new MailAddress(wGuestEmail);
                }
                else
                {
                    mMailTo = new MailAddress("info@booking.example");
                    wBody += "<br />Client could not receive this email.<br />";

                    mAddInfo = false;
                }

                if (mAddInfo)
                {
                    mCC.Add("info@booking.example");
                }

                // Copies are added as Bcc, so the guest does not see them. The accounts copy is
                // added in every case.
                mCC.Add("accounts@booking.example");

                mMailMessage = new MailMessage(mMailFrom, mMailTo);

                foreach (MailAddress mCCAddress in mCC)
                {
                    mMailMessage.Bcc.Add(mCCAddress);
                }

                // Guest and venue messages share this subject line and are sent as HTML.
                mMailMessage.Subject = "Booking Confirmation";
                mMailMessage.Body = wBody;
                mMailMessage.IsBodyHtml = true;

                if (wHasAttachment)
                {
                    // The file is opened from the full path found earlier. If it cannot be read,
                    // the exception goes to the catch and the method returns false before anything
                    // is sent.
                    var mAttachment = new Attachment(wAttachDir);
                    mAttachment.Name = wAttachFileName;

                    mMailMessage.Attachments.Add(mAttachment);
                }

                var mSmtpClient = new SmtpClient {Host = "mail.booking.example",
                    Credentials = new NetworkCredential(SdlDB.APIUser, SdlDB.APIPass)};

                // The mail is sent before the SMS step, so nothing after this line can stop it
                // from going out. Errors inside SendConfirmationSMS are logged there and do not
                // change this method's result.
                mSmtpClient.Send(mMailMessage);

                // The SMS depends on the first booking's venue: it must be authorised for the SMS
                // product and have guest confirmation SMS switched on. The number is the first
                // booking's Cell, or else its Phone.
                if (LanteLio.SdlSerial.Client.VenueAuthorisedForProduct(mMainVenue.VenueID, ShAppTypes.LordaliaProductSMS) &&
                        mMainVenue.SendGuestConfirmationSMS)
                {
                    var mCellNumber = "";

                    if (!string.IsNullOrEmpty(mTempBooking.Cell))
                    {
                        mCellNumber = mTempBooking.Cell;
                    }
                    else if (!string.IsNullOrEmpty(mTempBooking.Phone))
                    {
                        mCellNumber = mTempBooking.Phone;
                    }

                    if (!string.IsNullOrEmpty(mCellNumber))
                    {
                        // Passes the guest name as recipient and the venue name as sender, so
                        // SendConfirmationSMS uses its queries layout unless the two strings are
                        // equal. The totals cover the whole group, while the product details come
                        // from the first booking only.
                        SendConfirmationSMS(wNoDeposit, wNAme, mCellNumber, mMainVenue.Name, mTempBooking, mMainVenue, pWebResNums, wTotal, wTotalDeposit);
                    }
                }

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Guest Email could not be sent! VenueID: " + mTempBooking.VenueID +
                               " VCSReference: " + mTempBooking.mVCSRefNum + " Email: " + mTempBooking.Email + " | " + ex.Message, -1,
                    SdlDB.LogType.System, false);
                // Any failure before or during the send is reported as false to SendBookingEmail,
                // which then leaves Emailed unset.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one message per distinct venue in the group, in the order the venues first appear.
        /// Each message holds only that venue's lines. The guest name, remarks, activity flag and
        /// currency fallback still come from the first booking.
        /// Returns false when the message to any venue could not be sent; the other venues are still
        /// sent theirs.
        /// </summary>
        public static bool SendBookingEmailVenue(string pReference, String pCurrencyFormat, List<SdlTempBooking> pBookings, List<string> pWebResNums)
        {
            // Holds the first booking for the log lines and for the guest name, remarks, activity
            // flag and currency that every venue message shares.
            var mTempBooking = new SdlTempBooking();
            bool wAllSent = true;

            try
            {
                var mVenueIDs = new List<int>();
                var mProducts = new ArrayList();
                decimal mDeposit = 0;
                decimal wTotalDeposit = 0;
                decimal wTotal = 0;
                string mRemarks = string.Empty;
                if (pBookings == null || pBookings.Count <= 0)
                {
                    return true;
                }
                mTempBooking = pBookings[0];

                Boolean wNoDeposit = false;

                // As in the guest sender, an empty reference list ends the method with true and
                // sends nothing.
                if (pWebResNums == null || pWebResNums.Count <= 0)
                {
                    return true;
                }

                // Collects each VenueID once, in the order the bookings list them, which sets the
                // order of the venue messages.
                foreach (SdlTempBooking mTempBook in pBookings)
                {
                    if (!mVenueIDs.Contains(mTempBook.VenueID))
                    {
                        mVenueIDs.Add(mTempBook.VenueID);
                    }
                }

                foreach (int mVenueID in mVenueIDs)
                {
                    try
                    {
                    // The product list and remarks are rebuilt for each venue, so one venue's
                    // lines never carry over into the next message.
                    mProducts = new ArrayList();
                    mRemarks = string.Empty;

                    SdlVenue mVenueDetails = new SdlVenue();
                    mVenueDetails.load(mVenueID, SdlDB.newConnection());
                    // Becomes the first booking at this venue, and it is the booking the venue SMS
                    // describes.
                    SdlTempBooking mVenueBooking = null;

                    foreach (SdlTempBooking mTempBook in pBookings)
                    {
                        if (mTempBook.VenueID == mVenueID)
                        {
                            if (mVenueBooking == null)
                            {
                                mVenueBooking = mTempBook;
                            }
                            foreach (ProductInfo mRoom in mTempBook.Products)
                            {
                                mProducts.Add(mRoom);
                                // Room remarks are joined with no separator here, unlike in the
                                // guest message, so remarks A and B print as AB.
                                mRemarks += mRoom.Remarks;
                            }
                        }
                    }

                    // The parameter is overwritten on the first pass, so every venue message uses
                    // the first booking's currency symbol rather than its own venue's.
                    if (string.IsNullOrEmpty(pCurrencyFormat))
                    {
                        pCurrencyFormat = SdlVenues.GetCurrencySymbol(mTempBooking.VenueID, mTempBooking.ChannelID);
                    }

                    var wBody = "";
                    string wVenueAttachments = "";
                    bool wHasAttachment = false;
                    string wSender = string.Empty;

                    // Deposit and totals are reset for each venue, so a venue with no deposit gets
                    // the provisional wording even when other venues in the group took one.
                    mDeposit = 0;
                    wNoDeposit = false;

                    //Get the deposit amount
                    foreach (ProductInfo mProduct in mProducts)
                    {
                        mDeposit += mProduct.DepositAmount;
                    }
                    wNoDeposit = mDeposit <= 0;

                    #region Check for attachment (PDF for this venue)

                    //Check for brochure PDF
                    var wAttachDir = "C:\\Websites\\BookNow\\Attachments";
                    var wAttachFileName = "More Info.pdf";
                    if (Directory.Exists(wAttachDir))
                    {
                        var mDirInfo = new DirectoryInfo(wAttachDir);

                        // Same file rule as in the guest message, but keyed on this venue's ID.
                        var mFinfo = mDirInfo.GetFiles("LO" + mVenueDetails.VenueID + "*.pdf");
                        foreach (FileInfo fInfo in mFinfo)
                        {
                            var wIDEnd = ("LO" + mVenueDetails.VenueID).Length;
                            if (fInfo.Name.Length > wIDEnd && char.IsDigit(fInfo.Name[wIDEnd]))
                            {
                                continue;
                            }
                            wAttachDir = fInfo.FullName;

                            if (fInfo.Name.IndexOf("_", StringComparison.Ordinal) > 1)
                            {
                                wAttachFileName = fInfo.Name.Substring(fInfo.Name.IndexOf("_", StringComparison.Ordinal) + 1);
                            }

                            wHasAttachment = true;
                            break;
                        }
                    }


                    #endregion

                    #region "Compose Email Body"

                    // The salutation still names the guest from the first booking, although this
                    // message goes to the venue.
                    var name = mTempBooking.FirstName == "" ? mTempBooking.LastName : mTempBooking.FirstName + " " + mTempBooking.LastName;

                    wBody += "Dear " + WebUtility.HtmlEncode(name) + "<br /><br />";

                    if (wNoDeposit)
                    {
                        wBody += "A provisional booking has been created.<br /><br />";
                    }
                    else
                    {
                        wBody += "Your booking has been confirmed.<br /><br />";
                    }

                    if (pWebResNums != null && pWebResNums.Count > 0)
                    {
                        wBody += "Lordalia References :<br />";
                        foreach (string mWebRef in pWebResNums)
                        {
                            // A reference line is listed when it contains the venue name anywhere,
                            // so a venue named Lake also lists the line of a venue named Lake
                            // View.
                            if (mWebRef.Contains(mVenueDetails.Name))
                            {
                                wBody = wBody + WebUtility.HtmlEncode(mWebRef) + "<br />";
                            }
                        }

                        wBody += "<br />";
                    }

                    wBody = wBody + ((wNoDeposit ? "Booking Reference : " : "Payment Reference : ") + WebUtility.HtmlEncode(pReference) + "<br /><br />");

                    if (wHasAttachment)
                    {
                        wBody +=
                            "<b>Please refer to the attached document for additional information.</b> <br /><br />";
                    }

                    wBody += "The details are as follows :<br />";
                    wBody +=
                        "<table width=\"550px\" style=\"font-size : small;\"><tr style=\"background-color:#D9F9FF\" >";
                    wBody += "<td width=\"85%\">Product Description</td><td width=\"15%\">Price</td>";
                    wBody += "</td></tr>";

                    wVenueAttachments = "";
                    wTotal = 0;
                    wTotalDeposit = 0;

                    foreach (ProductInfo mProduct in mProducts)
                    {
                        if (mProduct.IsAccom)
                        {
                            wTotal += mProduct.Amount;
                            wTotalDeposit += mProduct.DepositAmount;

                            wVenueAttachments += "<tr style=\"background-color:#E8E8E8\">";
                            wVenueAttachments += "<td>" + WebUtility.HtmlEncode(mProduct.Description) + (mTempBooking.IsActivity ?
                                " on " + mProduct.DateArrive.ToString("dd MMMM yyyy") : " from " + mProduct.DateArrive.ToString("dd MMMM yyyy") +
                                " to " + mProduct.DateDepart.ToString("dd MMMM yyyy")) + " (" + (mProduct.Adults + mProduct.Child1 + mProduct.Child2 + mProduct.Child3) + " guests)" + "</td>";
                            wVenueAttachments += "<td>" + pCurrencyFormat + " " + mProduct.Amount.ToString("0.00") + "</td>";
                            wVenueAttachments += "</tr>";
                        }
                    }
                    foreach (ProductInfo mProduct in mProducts)
                    {
                        if (!mProduct.IsAccom)
                        {
                            wTotal += mProduct.Amount;
                            wTotalDeposit += mProduct.DepositAmount;

                            wVenueAttachments += "<tr style=\"background-color:#E8E8E8\">";
                            wVenueAttachments += "<td>" + mProduct.Adults + " of " + WebUtility.HtmlEncode(mProduct.Description) + "</td>";
                            wVenueAttachments += "<td>" + pCurrencyFormat + " " + mProduct.Amount.ToString("0.00") + "</td>";
                            wVenueAttachments += "</tr>";
                        }
                    }

                    wBody += wVenueAttachments;
                    if (wNoDeposit)
                    {
                        wBody += "<tr style=\"background-color:#E8E8E8; font-weight:bold;\"><td align='right;'>Total</td><td>" + pCurrencyFormat + " " + wTotal.ToString("0.00") + "</td>";
                    }

                    wBody += "</table><br /><br />";

                    if (!wNoDeposit)
                    {
                        wBody = wBody + "Your deposit of " + pCurrencyFormat + " " + wTotalDeposit.ToString("0.00") + " has been paid.<br /><br />";
                    }

                    if (mTempBooking.Remarks != "" || mRemarks != string.Empty)
                    {
                        var remarksBody = mTempBooking.Remarks != "" ? 
                            WebUtility.HtmlEncode(mTempBooking.Remarks + "\n" + mRemarks).Replace("\n", "<br />") :
                            WebUtility.HtmlEncode(mRemarks).Replace("\n", "<br />");

                        wBody = wBody + "Remarks :<br />" + remarksBody + "<br /><br />";
                    }

                    // These tests compare against an empty string rather than using IsNullOrEmpty,
                    // so a null admin field counts as present here, unlike in the guest message.
                    if (mVenueDetails.AdminCell != "" || mVenueDetails.AdminEmail != "")
                    {
                        wBody +=
                            "Please use the following details if you have a query or wish to change the booking in any way:" +
                            "<br />";

                        if (mVenueDetails.AdminFirstname != "" && mVenueDetails.AdminLastname != "")
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mVenueDetails.AdminFirstname) + " " + WebUtility.HtmlEncode(mVenueDetails.AdminLastname) + "<br />";
                        }
                        else if (mVenueDetails.AdminFirstname != "")
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mVenueDetails.AdminFirstname) + "<br />";
                        }
                        else if (mVenueDetails.AdminLastname != "")
                        {
                            wBody = wBody + WebUtility.HtmlEncode(mVenueDetails.AdminLastname) + "<br />";
                        }

                        if (mVenueDetails.AdminTell != "")
                        {
                            wBody = wBody + "Tel: " + WebUtility.HtmlEncode(mVenueDetails.AdminTell) + "<br />";
                        }

                        if (mVenueDetails.AdminCell != "")
                        {
                            wBody = wBody + "After hours / Mobile: " + WebUtility.HtmlEncode(mVenueDetails.AdminCell) + "<br />";
                        }

                        if (mVenueDetails.AdminEmail != "")
                        {
                            wBody = wBody + "Email: " + WebUtility.HtmlEncode(mVenueDetails.AdminEmail) + "<br />";
                        }
                    }
                    wBody += "<br />";
                    wBody +=
                        "We thank you for your reservation.<br /><b>(Please do not reply to this email as it is computer generated)</b>";

                    #endregion

                    MailMessage mMailMessage = null;
                    MailAddress mMailFrom = null;
                    MailAddress mMailTo = null;
                    wSender = "info@booking.example";
                    mMailFrom = new MailAddress(wSender);
                    var mCC = new MailAddressCollection();

                    var mAddInfo = true;

                    // Without an admin email, the fallback address is looked up for the venue in
                    // this loop.
                    var wVenueEmail = string.IsNullOrEmpty(mVenueDetails.AdminEmail) ?
                         SdlVenues.getEmail(mVenueID) : mVenueDetails.AdminEmail;

                    if (!string.IsNullOrEmpty(wVenueEmail))
                    {
                        mMailTo = new MailAddress(wVenueEmail);
                    }
                    else if (string.IsNullOrEmpty(wVenueEmail))
                    {
                        // With no venue address, the message goes to a fixed internal address with
                        // a note appended, and that address is then not added again as Bcc.
                        mMailTo = new MailAddress("api@booking.example");
                        wBody += "<br />Venue could not receive this email.<br />";

                        mAddInfo = false;
                    }

                    if (mAddInfo)
                    {
                        mCC.Add("api@booking.example");
                    }

                    mCC.Add("accounts@booking.example");

                    mMailMessage = new MailMessage(mMailFrom, mMailTo);

                    foreach (MailAddress mCCAddress in mCC)
                    {
                        mMailMessage.Bcc.Add(mCCAddress);
                    }

                    mMailMessage.Subject = "Booking Confirmation";
                    mMailMessage.Body = wBody;
                    mMailMessage.IsBodyHtml = true;

                    if (wHasAttachment)
                    {
                        var mAttachment = new Attachment(wAttachDir);
                        mAttachment.Name = wAttachFileName;

                        mMailMessage.Attachments.Add(mAttachment);
                    }

                    // Venue messages use SdlDB.APIHost as the mail server, while the guest message
                    // names its host directly.
                    var mSmtpClient = new SmtpClient {Host = SdlDB.APIHost, Credentials =
                        new NetworkCredential(SdlDB.APIUser, SdlDB.APIPass)};
                    mSmtpClient.Send(mMailMessage);

                    // A venue SMS needs the venue authorised for the SMS product and its venue
                    // confirmation SMS setting on. It goes to the admin mobile, or else the admin
                    // landline.
                    if (LanteLio.SdlSerial.Client.VenueAuthorisedForProduct(mVenueDetails.VenueID, ShAppTypes.LordaliaProductSMS) &&
                        mVenueDetails.SendVenueConfirmationSMS)
                    {
                        var mCellNumber = "";

                        if (!string.IsNullOrEmpty(mVenueDetails.AdminCell))
                        {
                            mCellNumber = mVenueDetails.AdminCell;
                        }
                        else if (!string.IsNullOrEmpty(mVenueDetails.AdminTell))
                        {
                            mCellNumber = mVenueDetails.AdminTell;
                        }

                        if (!string.IsNullOrEmpty(mCellNumber))
                        {
                            // The recipient name is the venue name, which equals
                            // pVenueDetails.Name, so SendConfirmationSMS uses its guest-details
                            // layout. The booking passed is the first one at this venue, and the
                            // totals cover only this venue's lines.
                            SendConfirmationSMS(wNoDeposit, mVenueDetails.Name, mCellNumber, "Lordalia", mVenueBooking, mVenueDetails, pWebResNums, wTotal, wTotalDeposit);
                        }
                    }
                    }
                    catch (Exception ex)
                    {
                        // A failure at one venue is logged and the later venues in the group are
                        // still sent their messages.
                        wAllSent = false;
                        SdlDB.WriteLog("Venue Email could not be sent! VenueID: " + mVenueID +
                                        " VCSReference: " + mTempBooking.mVCSRefNum + " Email: " + mTempBooking.Email + " | " + ex.Message, -1,
                            SdlDB.LogType.System, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the first booking's details are logged.
                SdlDB.WriteLog("Venue Email could not be sent! VenueID: " + mTempBooking.VenueID +
                                " VCSReference: " + mTempBooking.mVCSRefNum + " Email: " + mTempBooking.Email + " | " + ex.Message, -1,
                    SdlDB.LogType.System, false);
                return false;
            }
            // True only when every venue's message went out, or when there was nothing to send.
            return wAllSent;
        }

        /// <summary>
        /// Builds a plain-text SMS about pBooking and sends it through SdlSMS, recording it with
        /// SdlSMS.SaveSMS only when SendSMS returns true. Exceptions are logged and not rethrown. A
        /// recipient name equal to the venue name selects the guest-details ending; any other name
        /// selects the venue's query contacts.
        /// </summary>
        public static void SendConfirmationSMS(Boolean pNoDeposit, String pRecipientName, String pRecipientNumber, String pSenderName, SdlTempBooking pBooking, SdlVenue pVenueDetails, List<string> pWebReferences, decimal pTotal, decimal pTotalDeposit)
        {
            try
            {
                if (string.IsNullOrEmpty(pRecipientNumber))
                {
                    return;
                }

                // string.Compare with two arguments is case-sensitive and culture-aware, so a name
                // that differs only in letter case counts as a different recipient.
                var mSameVenue = string.Compare(pVenueDetails.Name, pRecipientName) == 0;
                // Dates, counts and room name come from the booking's first product even if it is
                // not an accommodation line. An empty Products list throws here, and the catch
                // logs it.
                var mLookUpProduct = (ProductInfo)pBooking.Products[0];
                var mNosOfLooks = 0;

                foreach (var mInfo in pBooking.Products)
                {
                    if (((ProductInfo)mInfo).IsAccom)
                    {
                        mNosOfLooks++;
                    }
                }

                // Bookings with no accommodation line get no SMS.
                if (mNosOfLooks < 1)
                {
                    return;
                }

                // Compose SMS
                var mSb = new StringBuilder();
                mSb.Append("Dear " + pRecipientName + ",");
                mSb.AppendLine().AppendLine();

                if (pNoDeposit)
                {
                    mSb.Append((mSameVenue ? "A" : "Your") + " reservation has been provisionally confirmed.");
                }
                else
                {
                    mSb.Append((mSameVenue ? "A" : "Your") + " reservation has been confirmed.");
                }

                mSb.AppendLine().AppendLine();
                mSb.Append("Ref #: ").AppendLine();

                // Every reference passed in is listed, not only this venue's, unlike the filtered
                // list in the venue email.
                foreach (string mWebRef in pWebReferences)
                {
                    mSb.Append(mWebRef).AppendLine();
                }

                mSb.Append("Arrival Date: " + mLookUpProduct.DateArrive.ToString("dd MMMM yyyy")).AppendLine();
                mSb.Append("Departure Date: " + mLookUpProduct.DateDepart.ToString("dd MMMM yyyy")).AppendLine();
                mSb.Append("Adults: " + mLookUpProduct.Adults).AppendLine();

                // Children are printed only when the three child counts add up to more than zero.
                if ((mLookUpProduct.Child1 + mLookUpProduct.Child2 + mLookUpProduct.Child3) > 0)
                {
                    mSb.Append("Children: " + (mLookUpProduct.Child1 + mLookUpProduct.Child2 + mLookUpProduct.Child3)).AppendLine();
                }

                mSb.Append("Room: " + mLookUpProduct.Description).AppendLine();

                // The accommodation count is printed only when there is more than one
                // accommodation line.
                if (mNosOfLooks > 1)
                {
                    mSb.Append("Total Rooms: " + mNosOfLooks).AppendLine();
                }

                // Amounts are printed without a currency symbol.
                mSb.Append("Total Price: " + pTotal.ToString("0.00")).AppendLine();

                mSb.Append("Deposit Paid: " + pTotalDeposit.ToString("0.00")).AppendLine();

                if (mSameVenue)
                {
                    mSb.AppendLine();
                    mSb.Append("Guest’s Details: ").AppendLine();
                    mSb.Append("Name: " + pBooking.FirstName + " " + pBooking.LastName).AppendLine();
                    // The guest phone falls back from Cell to Phone, and then to n/a.
                    mSb.Append("Phone: " + (string.IsNullOrEmpty(pBooking.Cell) ? (string.IsNullOrEmpty(pBooking.Phone) ? "n/a" : pBooking.Phone) : pBooking.Cell)).AppendLine();

                    if (!string.IsNullOrEmpty(pBooking.Email))
                    {
                        mSb.Append("Email: " + pBooking.Email).AppendLine();
                    }
                }
                else
                {
                    mSb.AppendLine();
                    mSb.Append("For Queries:").AppendLine();

                    if (!string.IsNullOrEmpty(pVenueDetails.AdminTell))
                    {
                        mSb.Append("Tel: " + pVenueDetails.AdminTell).AppendLine();
                    }

                    if (!string.IsNullOrEmpty(pVenueDetails.AdminCell))
                    {
                        mSb.Append("After hours / Mobile: " + pVenueDetails.AdminCell).AppendLine();
                    }

                    if (!string.IsNullOrEmpty(pVenueDetails.AdminEmail))
                    {
                        mSb.Append("Email: " + pVenueDetails.AdminEmail).AppendLine();
                    }
                }

                string mCellMessage = mSb.ToString();

                // A true result is treated as a successful send, and only then is the message
                // recorded against the booking's venue.
                var mCredit = SdlSMS.SendSMS(pRecipientName, pRecipientNumber, pSenderName, mCellMessage);
                if (mCredit)
                {
                    SdlSMS.SaveSMS(pBooking.VenueID, pRecipientName, pRecipientNumber, mCellMessage);
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Confirmation SMS could not be sent! VenueID: " + pBooking.VenueID +
                            " VCSReference: " + pBooking.mVCSRefNum + " Email: " + pBooking.Email + " | " + ex.Message, -1,
                SdlDB.LogType.System, false);
            }
        }
        #endregion

        #region "Single Person methods"

        /// <summary>
        /// Returns the venue and channel of the first matching reservation, with no ORDER BY
        /// deciding which row that is, and both stay -1 when nothing matches. The out values are
        /// set before the try, so they hold -1 even when the query throws and the wrapped exception
        /// propagates.
        /// </summary>
        public static void GetTop1VenueIDAndChannelID(string pVCSRefNum, out int pVenueID, out int pChannelID)
        {
            pVenueID = -1;
            pChannelID = -1;

            SqlDataReader dr;
            SqlConnection dbCon = SdlDB.newConnection();

            try
            {
                dbCon.Open();

                var sql = "SELECT TOP 1 VenueID, ChannelID FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum";
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRefNum ?? "";
                dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    pVenueID = SdlDB.SQLGetId(dr, 0);
                    pChannelID = SdlDB.SQLGetId(dr, 1);
                }

                dr.Close();
                dbCon.Close();
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not get VenueID...\n", ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the Email of the first row the reader yields for the reference, or an empty
        /// string when there is none. Commas in it become dots, so x,y reads back as x.y.
        /// SendBookingEmailGuest sends nothing when the result is empty.
        /// </summary>
        public static string GetBookingEmail(string pVCSRef)
        {
            SqlConnection dbCon = SdlDB.newConnection();
            SqlDataReader dr;
            var wResult = "";

            try
            {
                var sql = "SELECT Email FROM TempReservation (NOLOCK) WHERE VCSRefNum=@VCSRefNum";
                dbCon.Open();
                var cmd = new SqlCommand(sql, dbCon);
                cmd.Parameters.Add("@VCSRefNum", SqlDbType.VarChar).Value = pVCSRef ?? "";
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    wResult = SdlDB.SQLGetString(dr, 0);
                }

                dr.Close();
                dbCon.Close();

                //CLEAN EMAIL
                if (!string.IsNullOrEmpty(wResult))
                {
                    wResult = wResult.Replace(',', '.');
                }
            }
            catch (Exception ex)
            {
                dbCon.Close();

                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);

                throw new Exception("TempReservation : Error in TempReservation table, could not load temp booking email for VCS ref : " +
                    pVCSRef + "\n\n", ex);
            }
            return wResult;
        }

        /// <summary>
        /// Joins the VenueID with the two-digit year, month, day, hour, minute and second, then the
        /// milliseconds. The 00 format pads to at least two digits, so 5 milliseconds give 05 and
        /// 123 give 123, and the length varies by one. A VenueID of zero or less returns an empty
        /// string. Two calls for one venue within the same millisecond return the same string.
        /// </summary>
        public static string RandomRefNumber(int pVenueID)
        {
            var mReference = "";

            if (pVenueID > 0)
            {
                //Always starts with VenueID
                mReference = pVenueID.ToString();

                var mNow = DateTime.Now;

                mReference += mNow.ToString("yy");
                mReference += mNow.Month.ToString("00");

                mReference += mNow.Day.ToString("00");
                mReference += mNow.Hour.ToString("00");
                mReference += mNow.Minute.ToString("00");
                mReference += mNow.Second.ToString("00");
                mReference += mNow.Millisecond.ToString("00");
            }

            return mReference.Trim();
        }
    }
}
