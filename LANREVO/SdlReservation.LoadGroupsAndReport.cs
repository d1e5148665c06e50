/*
 * Reads, groups and reports on reservation rows in the SdReservations table through ADO.NET, using
 * SdlDB for connections, value reading and logging. load runs a caller-supplied filter and fills
 * this instance from each row, then clones it into the result, so the instance is reused as a
 * cursor. The MakeMasterRoom variants and MakeGlobalMasterRoom write group and global group ids,
 * and GetGroups lists rows that are their own group master. GetReservationReport builds
 * per-reservation report lines and uses getReportAccomAmount and getReportVATAmount to split
 * accommodation into amounts with and without VAT. LoadGroup gathers a group's members through a
 * separate single-id load overload.
 */
using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using LANREVO;
namespace LANREVO
{
    public partial class SdlReservation
    {
        public List<SdlReservation> load(string pWhere, List<SqlParameter> pParameters = null)
        {
            List<SdlReservation> rv = new List<SdlReservation>();

            // A null or empty filter returns an empty list without opening a connection, so an
            // unfiltered read of the whole table cannot happen through this method.
            if (String.IsNullOrEmpty(pWhere))
                return rv;

            SqlDataReader lSQLDataReader = null;
            SqlCommand lSQLCommand;
            SqlConnection lSQLConnection = SdlDB.newConnection();

            try
            {
                // The reader below uses fixed ordinal positions, so the order of this column list
                // is a contract. Inserting or removing a column shifts every index after it. The
                // column at position 71 is a subquery that builds "room name - room type name" for
                // the row's venue and product. NOLOCK lets these reads run without shared locks,
                // so they can see uncommitted changes.
                string lSQLSelectCmd = "SELECT Row_ReservationID,ReservationID,VenueID,ReservationStatusID,ProductID,ChannelID,Voucher,GroupFolio,DepositTotal,PayByID,Adults,Child1,Child2,Child3,PayByChannel,MasterPay,CommissionDeducted,LevyIncluded,CommissionPerc,TaxPerc,LevyPerc,Remarks,WebResNumber,RateName,CommissionAmount,AccommodationTotal,TaxAmount,LevyAmount,PricePerDaySingle,PricePerDayExtraAdult,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,PricePerDayUnit,DateArrival,DateDeparture,ReservationActionID,LocalGroundHandler,InternationalGroundHandler,CancelAmendedDate,CancelAmendedUserID,PayByName,BookedByName,BookedByTell,BookedByContactPerson,SourceCode,MarketCode,WebUpdated,ProductTypeID,FromPMS,CreatedBy,DateCreated,IsActive,PricePerDaySharing,TimeArrive,TimeDepart,GroupName,NoChargeUnitPrice,NoChargeSingleAdult,NoChargeSharingAdult,NoChargeExtraAdult,NoChargeChild1,NoChargeChild2,NoChargeChild3,CRS_GroupReservationID,CRS_GlobalGroupID,CRS_MustBeCanceled,IsTempStorage,CRSContactID,PMSContactID,PricePerDayPerPerson,(SELECT SdRooms.ProductName + ' - ' + (SELECT SdRoomTypes.ProductTypeName FROM SdRoomTypes (NOLOCK) WHERE SdRoomTypes.VenueID = SdReservations.VenueID AND SdRoomTypes.ProductTypeID=SdRooms.ProductTypeID) FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID = SdReservations.VenueID AND SdRooms.ProductID=SdReservations.ProductID),ChargeMasterRoom,NoShow,IsInvoiced,Payment1Amount,Payment1BankDate,Payment1Type,Payment2Amount,Payment2BankDate,Payment2Type,CancelReason,ForceNewTrans,CancelUser,Referral,Held_UserID,FromVenueID,BookedByEmail,LockCommission,AccountID,FromOwnWebsite,OnlineAccommodationTotal,BalanceGuest,BalanceCompany,RateNameID,FromChannelID,NoMove,ReservationText1,ReservationText2,ReservationText3,ReservationText4,DepositPerc,SurveyUploaded,SurveyManualControl,RoomReservationID,PricePerDayAdult4,PricePerDayAdult5,PricePerDayAdult6,PricePerDayAdult7,PricePerDayAdult8,PricePerDayAdult9p,UploadedBookingCom,BookingComMarketCode FROM SdReservations (NOLOCK) " + pWhere;
                lSQLConnection.Open();
                lSQLCommand = new SqlCommand(lSQLSelectCmd, lSQLConnection);
                // The caller's SqlParameter objects are attached to this command. A parameter
                // object can belong to only one SqlParameterCollection at a time, so the same list
                // cannot be reused on another live command.
                if (pParameters != null) lSQLCommand.Parameters.AddRange(pParameters.ToArray());
                lSQLDataReader = lSQLCommand.ExecuteReader();

                while (lSQLDataReader.Read())
                {
                    // Each row overwrites this instance's fields in place. Id columns go through
                    // SdlDB.SQLGetId. Other columns check IsDBNull first so that a null becomes a
                    // default instead of making the typed getter throw.
                    mRow_ReservationID = SdlDB.SQLGetId(lSQLDataReader, 0);
                    mReservationID = SdlDB.SQLGetId(lSQLDataReader, 1);
                    mVenueID = SdlDB.SQLGetId(lSQLDataReader, 2);
                    mReservationStatusID = SdlDB.SQLGetId(lSQLDataReader, 3);
                    mProductID = SdlDB.SQLGetId(lSQLDataReader, 4);
                    mChannelID = SdlDB.SQLGetId(lSQLDataReader, 5);
                    mVoucher = lSQLDataReader.IsDBNull(6) ? "" : lSQLDataReader.GetString(6);
                    mGroupFolio = SdlDB.SQLGetId(lSQLDataReader, 7);
                    mDepositTotal = lSQLDataReader.IsDBNull(8) ? 0 : lSQLDataReader.GetDecimal(8);
                    mPayByID = SdlDB.SQLGetId(lSQLDataReader, 9);
                    mAdults = lSQLDataReader.IsDBNull(10) ? (short)0 : lSQLDataReader.GetInt16(10);
                    mChild1 = lSQLDataReader.IsDBNull(11) ? (short)0 : lSQLDataReader.GetInt16(11);
                    mChild2 = lSQLDataReader.IsDBNull(12) ? (short)0 : lSQLDataReader.GetInt16(12);
                    mChild3 = lSQLDataReader.IsDBNull(13) ? (short)0 : lSQLDataReader.GetInt16(13);
                    mPayByChannel = !lSQLDataReader.IsDBNull(14) && lSQLDataReader.GetBoolean(14);
                    mCommissionDeducted = !lSQLDataReader.IsDBNull(16) && lSQLDataReader.GetBoolean(16);
                    mLevyIncluded = !lSQLDataReader.IsDBNull(17) && lSQLDataReader.GetBoolean(17);
                    mCommissionPerc = lSQLDataReader.IsDBNull(18) ? 0f : lSQLDataReader.GetFloat(18);
                    mTaxPerc = lSQLDataReader.IsDBNull(19) ? 0f : lSQLDataReader.GetFloat(19);
                    mLevyPerc = lSQLDataReader.IsDBNull(20) ? 0f : lSQLDataReader.GetFloat(20);
                    mRemarks = lSQLDataReader.IsDBNull(21) ? "" : lSQLDataReader.GetString(21);
                    mWebResNumber = lSQLDataReader.IsDBNull(22) ? "" : lSQLDataReader.GetString(22);
                    mRateName = lSQLDataReader.IsDBNull(23) ? "" : lSQLDataReader.GetString(23);
                    mCommissionAmount = lSQLDataReader.IsDBNull(24) ? 0 : lSQLDataReader.GetDecimal(24);
                    mAccommodationTotal = lSQLDataReader.IsDBNull(25) ? 0 : lSQLDataReader.GetDecimal(25);
                    mTaxAmount = lSQLDataReader.IsDBNull(26) ? 0 : lSQLDataReader.GetDecimal(26);
                    mLevyAmount = lSQLDataReader.IsDBNull(27) ? 0 : lSQLDataReader.GetDecimal(27);
                    mPricePerDaySingle = lSQLDataReader.IsDBNull(28) ? 0 : lSQLDataReader.GetDecimal(28);
                    mPricePerDayExtraAdult = lSQLDataReader.IsDBNull(29) ? 0 : lSQLDataReader.GetDecimal(29);
                    mPricePerDayChild1 = lSQLDataReader.IsDBNull(30) ? 0 : lSQLDataReader.GetDecimal(30);
                    mPricePerDayChild2 = lSQLDataReader.IsDBNull(31) ? 0 : lSQLDataReader.GetDecimal(31);
                    mPricePerDayChild3 = lSQLDataReader.IsDBNull(32) ? 0 : lSQLDataReader.GetDecimal(32);
                    mPricePerDayUnit = lSQLDataReader.IsDBNull(33) ? 0 : lSQLDataReader.GetDecimal(33);
                    // Null dates fall back to the current time, not to DateTime.MinValue, so an
                    // arrival or departure read from a null column looks like a real date.
                    mDateArrival = lSQLDataReader.IsDBNull(34) ? DateTime.Now : lSQLDataReader.GetDateTime(34);
                    mDateDeparture = lSQLDataReader.IsDBNull(35) ? DateTime.Now : lSQLDataReader.GetDateTime(35);
                    mReservationActionID = SdlDB.SQLGetId(lSQLDataReader, 36);
                    mLocalGroundHandler = lSQLDataReader.IsDBNull(37) ? "" : lSQLDataReader.GetString(37);
                    mInternationalGroundHandler = lSQLDataReader.IsDBNull(38) ? "" : lSQLDataReader.GetString(38);
                    mCancelAmendedDate = lSQLDataReader.IsDBNull(39) ? DateTime.Now : lSQLDataReader.GetDateTime(39);
                    mCancelAmendedUserID = SdlDB.SQLGetId(lSQLDataReader, 40);
                    mPayByName = lSQLDataReader.IsDBNull(41) ? "" : lSQLDataReader.GetString(41);
                    mBookedByName = lSQLDataReader.IsDBNull(42) ? "" : lSQLDataReader.GetString(42);
                    mBookedByTell = lSQLDataReader.IsDBNull(43) ? "" : lSQLDataReader.GetString(43);
                    mBookedByContactPerson = lSQLDataReader.IsDBNull(44) ? "" : lSQLDataReader.GetString(44);
                    mSourceCode = lSQLDataReader.IsDBNull(45) ? "" : lSQLDataReader.GetString(45);
                    mMarketCode = lSQLDataReader.IsDBNull(46) ? "" : lSQLDataReader.GetString(46);
                    mWebUpdated = !lSQLDataReader.IsDBNull(47) && lSQLDataReader.GetBoolean(47);
                    mProductTypeID = SdlDB.SQLGetId(lSQLDataReader, 48);
                    mCreatedBy = lSQLDataReader.IsDBNull(50) ? "" : lSQLDataReader.GetString(50);
                    mCreatedOn = lSQLDataReader.IsDBNull(51) ? DateTime.Now : lSQLDataReader.GetDateTime(51);
                    // The || form makes a null IsActive count as true. Most other flags use the
                    // !IsDBNull && form, which makes null count as false. The same true-on-null
                    // rule applies to ChargeMasterRoom further down.
                    mIsActive = lSQLDataReader.IsDBNull(52) || lSQLDataReader.GetBoolean(52);
                    mPricePerDaySharing = lSQLDataReader.IsDBNull(53) ? 0 : lSQLDataReader.GetDecimal(53);
                    // A null time string becomes "12:00" for arrival and "10:30" for departure, so
                    // these fields are never empty after a load.
                    mTimeArive = lSQLDataReader.IsDBNull(54) ? "12:00" : lSQLDataReader.GetString(54);
                    mTimeDepart = lSQLDataReader.IsDBNull(55) ? "10:30" : lSQLDataReader.GetString(55);
                    mGroupName = lSQLDataReader.IsDBNull(56) ? "" : lSQLDataReader.GetString(56);
                    mNoChargeUnitPrice = !lSQLDataReader.IsDBNull(57) && lSQLDataReader.GetBoolean(57);
                    mNoChargeSingleAdult = !lSQLDataReader.IsDBNull(58) && lSQLDataReader.GetBoolean(58);
                    mNoChargeSharingAdult = !lSQLDataReader.IsDBNull(59) && lSQLDataReader.GetBoolean(59);
                    mNoChargeExtraAdult = !lSQLDataReader.IsDBNull(60) && lSQLDataReader.GetBoolean(60);
                    mNoChargeChild1 = !lSQLDataReader.IsDBNull(61) && lSQLDataReader.GetBoolean(61);
                    mNoChargeChild2 = !lSQLDataReader.IsDBNull(62) && lSQLDataReader.GetBoolean(62);
                    mNoChargeChild3 = !lSQLDataReader.IsDBNull(63) && lSQLDataReader.GetBoolean(63);
                    // A null CRS group id or global group id becomes -1, while the contact ids
                    // below fall back to 0. Code that tests for "no group" must check for -1
                    // rather than 0.
                    mCRS_GroupID = lSQLDataReader.IsDBNull(64) ? -1 : lSQLDataReader.GetInt32(64);
                    mCRS_GlobalGroupID = lSQLDataReader.IsDBNull(65) ? -1 : lSQLDataReader.GetInt32(65);
                    mCRS_MustBeCanceled = !lSQLDataReader.IsDBNull(66) && lSQLDataReader.GetBoolean(66);
                    mIsTempStorage = !lSQLDataReader.IsDBNull(67) && lSQLDataReader.GetBoolean(67);
                    mCRSContactID = lSQLDataReader.IsDBNull(68) ? 0 : lSQLDataReader.GetInt32(68);
                    mPMSContactID = lSQLDataReader.IsDBNull(69) ? 0 : lSQLDataReader.GetInt32(69);
                    mPricePerDayPerPerson = lSQLDataReader.IsDBNull(70) ? 0 : lSQLDataReader.GetDecimal(70);
                    // When the room subquery returns null, the product type name becomes an empty
                    // string.
                    mProductTypeName = lSQLDataReader.IsDBNull(71) ? "" : lSQLDataReader.GetString(71);
                    mChargeMasterRoom = lSQLDataReader.IsDBNull(72) || lSQLDataReader.GetBoolean(72);
                    mNoShow = !lSQLDataReader.IsDBNull(73) && lSQLDataReader.GetBoolean(73);
                    mIsInvoiced = !lSQLDataReader.IsDBNull(74) && lSQLDataReader.GetBoolean(74);
                    mPayment1Amount = lSQLDataReader.IsDBNull(75) ? 0.00M : lSQLDataReader.GetDecimal(75);
                    mPayment1BankDate = lSQLDataReader.IsDBNull(76) ? DateTime.Now : lSQLDataReader.GetDateTime(76);
                    mPayment1Type = lSQLDataReader.IsDBNull(77) ? "" : lSQLDataReader.GetString(77);
                    mPayment2Amount = lSQLDataReader.IsDBNull(78) ? 0.00M : lSQLDataReader.GetDecimal(78);
                    mPayment2BankDate = lSQLDataReader.IsDBNull(79) ? DateTime.Now : lSQLDataReader.GetDateTime(79);
                    mPayment2Type = lSQLDataReader.IsDBNull(80) ? "" : lSQLDataReader.GetString(80);
                    mCancelReason = lSQLDataReader.IsDBNull(81) ? "" : lSQLDataReader.GetString(81);
                    mCancelUser = lSQLDataReader.IsDBNull(83) ? "" : lSQLDataReader.GetString(83);
                    mReferral = lSQLDataReader.IsDBNull(84) ? "" : lSQLDataReader.GetString(84);
                    mHeld_UserID = SdlDB.SQLGetId(lSQLDataReader, 85);
                    mFromVenueID = SdlDB.SQLGetId(lSQLDataReader, 86);
                    mBookedByEmail = lSQLDataReader.IsDBNull(87) ? "" : lSQLDataReader.GetString(87);
                    mLockCommission = !lSQLDataReader.IsDBNull(88) && lSQLDataReader.GetBoolean(88);
                    mAccountID = SdlDB.SQLGetId(lSQLDataReader, 89);
                    mFromOwnWebsite = !lSQLDataReader.IsDBNull(90) && lSQLDataReader.GetBoolean(90);
                    mOnlineAccommodationTotal = lSQLDataReader.IsDBNull(91) ? 0 : lSQLDataReader.GetDecimal(91);

                    // If either stored balance is null, both balances are recalculated through
                    // SdlTransaction.UpdateBalances for this row id, and the stored values are
                    // ignored. This makes an extra database call per row while the reader is still
                    // open. When both columns hold values, they are used as they are.
                    if (lSQLDataReader.IsDBNull(92) || lSQLDataReader.IsDBNull(93))
                    {
                        decimal balanceGuest, balanceCompany;
                        SdlTransaction.UpdateBalances(mRow_ReservationID, out balanceGuest, out balanceCompany);
                        mBalanceGuest = balanceGuest;
                        mBalanceCompany = balanceCompany;
                    }
                    else
                    {
                        mBalanceGuest = lSQLDataReader.GetDecimal(92);
                        mBalanceCompany = lSQLDataReader.GetDecimal(93);
                    }

                    mRateNameID = SdlDB.SQLGetId(lSQLDataReader, 94);
                    mFromChannelID = SdlDB.SQLGetId(lSQLDataReader, 95);
                    mNoMove = !lSQLDataReader.IsDBNull(96) && lSQLDataReader.GetBoolean(96);
                    mReservationText1 = lSQLDataReader.IsDBNull(97) ? "" : lSQLDataReader.GetString(97);
                    mReservationText2 = lSQLDataReader.IsDBNull(98) ? "" : lSQLDataReader.GetString(98);
                    mReservationText3 = lSQLDataReader.IsDBNull(99) ? "" : lSQLDataReader.GetString(99);
                    mReservationText4 = lSQLDataReader.IsDBNull(100) ? "" : lSQLDataReader.GetString(100);
                    mDepositPerc = lSQLDataReader.IsDBNull(101) ? 0f : lSQLDataReader.GetFloat(101);
                    mSurveyUploaded = !lSQLDataReader.IsDBNull(102) && lSQLDataReader.GetBoolean(102);
                    mSurveyManualControl = !lSQLDataReader.IsDBNull(103) && lSQLDataReader.GetBoolean(103);
                    mRoomReservationID = lSQLDataReader.IsDBNull(104) ? "" : lSQLDataReader.GetString(104);
                    mPricePerDayAdult4 = lSQLDataReader.IsDBNull(105) ? 0 : lSQLDataReader.GetDecimal(105);
                    mPricePerDayAdult5 = lSQLDataReader.IsDBNull(106) ? 0 : lSQLDataReader.GetDecimal(106);
                    mPricePerDayAdult6 = lSQLDataReader.IsDBNull(107) ? 0 : lSQLDataReader.GetDecimal(107);
                    mPricePerDayAdult7 = lSQLDataReader.IsDBNull(108) ? 0 : lSQLDataReader.GetDecimal(108);
                    mPricePerDayAdult8 = lSQLDataReader.IsDBNull(109) ? 0 : lSQLDataReader.GetDecimal(109);
                    mPricePerDayAdult9p = lSQLDataReader.IsDBNull(110) ? 0 : lSQLDataReader.GetDecimal(110);
                    // Unlike the other dates, a null upload date becomes DateTime.MinValue, so
                    // callers can tell "never uploaded" apart from a real timestamp.
                    mUploadedBookingCom = lSQLDataReader.IsDBNull(111) ? DateTime.MinValue : lSQLDataReader.GetDateTime(111);
                    mBookingComMarketCode = lSQLDataReader.IsDBNull(112) ? "" : lSQLDataReader.GetString(112);

                    // Set the contacts array
                    mContacts = loadReservationContacts();
                    // Set the rate details
                    mRateDetails = loadReservationRates();
                    // Set the extra products
                    mExtraProducts = SdlExtraProduct.LoadAll(mRow_ReservationID);
                    // Set Account Infos
                    mAccountInfos = SdlAccount.LoadAccountInfos(mVenueID, mChannelID, mBookedByName, mPayByName);
                    // These related loads run only after every column of the row has been read,
                    // because they take this row's id, venue, channel and names. MemberwiseClone
                    // then takes a shallow copy. The next row reassigns these fields rather than
                    // changing the objects they point to, so earlier clones keep their own values.
                    rv.Add((SdlReservation)this.MemberwiseClone());
                }
                lSQLDataReader.Close();
                lSQLConnection.Close();
            }
            catch (Exception lEx)
            {
                // On any failure the connection is closed and the error is logged against
                // mVenueID, which is whatever venue the last read row left in this instance. The
                // error is then rethrown wrapped, so callers never receive a partial list.
                lSQLConnection.Close();
                SdlDB.WriteLog(lEx, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", lEx);
            }
            return rv;
        }

        /// <summary>
        /// Makes pRow_resID the master of its group. It writes that id into CRS_GroupReservationID
        /// on the row itself and on every row that currently shares the row's group id. Returns
        /// true when at least one row was updated. Failures are logged with venue -1 and rethrown.
        /// </summary>
        public static bool MakeMasterRoom(int pRow_resID)
        {
            bool retVal = false;
            //Create SQL Statement
            string lSql = "";

            try
            {
                lSql = "UPDATE SdReservations SET CRS_GroupReservationID = " + SdlDB.SQLSetIdStr(pRow_resID);
                // The subquery reads the target row's group id before the update is applied, so
                // former members of that group follow the new master. If the target row's group id
                // is null, the equality never matches and only the target row itself is changed.
                lSql = lSql + " WHERE Row_ReservationID = " + pRow_resID + " OR (CRS_GroupReservationID = (SELECT S2.CRS_GroupReservationID FROM SdReservations S2 (nolock) WHERE S2.Row_ReservationID = " + pRow_resID + "))";

                //Database Connection Objects
                using (SqlConnection lSQLConnection = SdlDB.newConnection())
                {
                    lSQLConnection.Open();
                    //Update record
                    using (SqlCommand lSQLCommand = new SqlCommand(lSql, lSQLConnection))
                    {
                        if (lSQLCommand.ExecuteNonQuery() > 0)
                        {
                            retVal = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }
            return retVal;
        }
        /// <summary>
        /// Sets the group master id on every row whose WebResNumber equals pWebResNumber,
        /// regardless of the row's previous group. The row pRow_resID is changed only if it shares
        /// that web number.
        /// </summary>
        public static bool MakeMasterRoom(int pRow_resID, string pWebResNumber)
        {
            bool retVal = false;
            //Create SQL Statement
            string lSql = "";

            try
            {
                lSql = "UPDATE SdReservations SET CRS_GroupReservationID = " + SdlDB.SQLSetIdStr(pRow_resID);
                lSql = lSql + " WHERE WebResNumber = @WebResNumber";

                //Database Connection Objects
                using (SqlConnection lSQLConnection = SdlDB.newConnection())
                {
                    lSQLConnection.Open();
                    //Update record
                    using (SqlCommand lSQLCommand = new SqlCommand(lSql, lSQLConnection))
                    {
                        // A null web number is sent as an empty string, so it matches rows whose
                        // WebResNumber is empty rather than rows where it is null.
                        lSQLCommand.Parameters.Add("@WebResNumber", SqlDbType.VarChar).Value = pWebResNumber ?? "";
                        if (lSQLCommand.ExecuteNonQuery() > 0)
                        {
                            retVal = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }
            return retVal;
        }
        /// <summary>
        /// Writes pRow_resID as the global group id of that one row only. Unlike MakeMasterRoom, it
        /// does not touch other rows in any group. Returns true if the row exists and was updated.
        /// </summary>
        public static bool MakeGlobalMasterRoom(int pRow_resID)
        {
            bool retVal = false;
            //Create SQL Statement
            string lSql = "";

            SqlConnection pSQLConnection = SdlDB.newConnection();
            try
            {
                lSql = "UPDATE SdReservations SET CRS_GlobalGroupID=" + SdlDB.SQLSetIdStr(pRow_resID) + " WHERE Row_ReservationID=" + pRow_resID;
                pSQLConnection.Open();
                //Create Update command
                if (new SqlCommand(lSql, pSQLConnection).ExecuteNonQuery() > 0)
                {
                    retVal = true;
                }
                pSQLConnection.Close();
            }
            catch (Exception ex)
            {
                pSQLConnection.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not change the value for the reservation", ex);
            }
            return retVal;
        }


        /// <summary>
        /// Returns an ArrayList of groupInfo, one per group master row at the venue. A group master
        /// is a row whose Row_ReservationID equals its CRS_GroupReservationID. Returns null, not an
        /// empty list, both for a venue id of 0 or less and on any error.
        /// </summary>
        public static ArrayList GetGroups(int pVenueID, DateTime pDateArrive)
        {
            if (pVenueID <= 0) return null;

            SqlDataReader lSQLDataReader;
            groupInfo lGroupInfo;
            ArrayList rv = new ArrayList();

            SqlConnection lSQLConnection = SdlDB.newConnection();

            try
            {
                // Only active masters are listed, and provisionally cancelled groups are excluded.
                // Rows arriving at midnight or later on the given day qualify, because the
                // parameter below passes only the date part of pDateArrive.
                string lSQLSelectCmd = "SELECT CRS_GroupReservationID,GroupFolio,GroupName,DateArrival,DateDeparture,InternationalGroundHandler,LocalGroundHandler,ReservationStatusID,BookedByName,BookedByContactPerson,BookedByTell,PayByName,CRS_GlobalGroupID FROM SdReservations (NOLOCK) WHERE Row_ReservationID=CRS_GroupReservationID AND IsActive=" + SdlDB.SQLBoolean(true) + " AND ReservationStatusID<>" + (int)SdlReservation.ReservationStatus.ProvisionalCancelled + " AND DateArrival >= @DateArrive AND VenueID=" + pVenueID;
                lSQLConnection.Open();
                SqlCommand lSQLCommand = new SqlCommand(lSQLSelectCmd, lSQLConnection);
                lSQLCommand.Parameters.Add("@DateArrive", SqlDbType.DateTime).Value = pDateArrive.Date;
                lSQLDataReader = lSQLCommand.ExecuteReader();

                while (lSQLDataReader.Read())
                {
                    lGroupInfo = new groupInfo();

                    lGroupInfo.CRS_GroupReservationID = SdlDB.SQLGetId(lSQLDataReader, 0);
                    lGroupInfo.GroupFolio = SdlDB.SQLGetId(lSQLDataReader, 1);
                    lGroupInfo.GroupName = SdlDB.SQLGetString(lSQLDataReader, 2);
                    // Arrival and departure are read without a null check, so a null date makes
                    // GetDateTime throw. The catch block then turns that into a null result for
                    // the whole call.
                    lGroupInfo.ArrivalDate = lSQLDataReader.GetDateTime(3);
                    lGroupInfo.DepartureDate = lSQLDataReader.GetDateTime(4);
                    lGroupInfo.InternationalGroundHandler = SdlDB.SQLGetString(lSQLDataReader, 5);
                    lGroupInfo.LocalGroundHandler = SdlDB.SQLGetString(lSQLDataReader, 6);
                    lGroupInfo.ReservationStatusID = SdlDB.SQLGetId(lSQLDataReader, 7);
                    lGroupInfo.BookedByName = SdlDB.SQLGetString(lSQLDataReader, 8);
                    lGroupInfo.BookedByContactPerson = SdlDB.SQLGetString(lSQLDataReader, 9);
                    lGroupInfo.BookedByTell = SdlDB.SQLGetString(lSQLDataReader, 10);
                    lGroupInfo.PayByName = SdlDB.SQLGetString(lSQLDataReader, 11);
                    lGroupInfo.CRS_GlobalGroupID = SdlDB.SQLGetId(lSQLDataReader, 12);
                    rv.Add(lGroupInfo);
                }
                lSQLDataReader.Close();
                lSQLConnection.Close();
            }
            catch (Exception lEx)
            {
                lSQLConnection.Close();
                SdlDB.WriteLog(lEx, pVenueID, SdlDB.LogType.System);
                return null;
            }
            return rv;
        }

        /// <summary>
        /// Builds one reportInfo per active reservation that overlaps the period, limited either to
        /// one venue or to every venue linked to the channel. Returns null when the start is after
        /// the end, and also on any error, which is logged. The accommodation figures are computed
        /// in code from the stay's nights and rates, while extras, payments and the balance come
        /// from SQL.
        /// </summary>
        public static ArrayList GetReservationReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere)
        {
            string lSQLSelectCmd = "";
            SqlDataReader lSQLDataReader = null;
            SqlConnection lSQLConnection = SdlDB.newConnection();
            ArrayList rv = new ArrayList();
            if (pStartDate > pEndDate)
                return null;
            try
            {
                // The overlap test keeps a stay when it departs after the start date and arrives
                // on or before the end date. For example, with a period from the 10th to the 15th,
                // a stay from the 5th to the 10th is excluded and a stay from the 15th to the 18th
                // is included. The guest name joins the contact's first and last name,
                // substituting a space for either part that is null. The last subquery sums
                // transaction amounts that have no cancelling transaction.
                lSQLSelectCmd = "SELECT ReservationID,Row_ReservationID,(SELECT TOP 1 ProductName FROM SdRooms (NOLOCK) WHERE ProductID=SdReservations.ProductID AND VenueID=SdReservations.VenueID),(SELECT TOP 1 ProductTypeName FROM SdRooms (NOLOCK) WHERE ProductID=SdReservations.ProductID AND VenueID=SdReservations.VenueID),(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),BookedByName,InternationalGroundHandler,PayByName,DateArrival,DateDeparture,ReservationStatusID,Adults,Child1,Child2,Child3,PricePerDaySingle,PricePerDaySharing,PricePerDayExtraAdult,PricePerDayUnit,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,(SELECT SUM((Price * Quantity)) FROM SdExtraProducts (NOLOCK) WHERE Row_ReservationID=SdReservations.Row_ReservationID),Payment1Amount,Payment2Amount,(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.Row_ReservationID=SdReservations.Row_ReservationID AND T.Cancel_TransactionID IS NULL),VenueID FROM SdReservations (NOLOCK) WHERE DateDeparture>@StartDate AND DateArrival<=@EndDate AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false) + " AND ReservationID IS NOT NULL";

                // A venue id of 0 or less switches to the channel filter, so pChannelID matters
                // only in that case.
                if (pVenueID > 0)
                    lSQLSelectCmd += " AND VenueID=" + pVenueID;
                else
                    lSQLSelectCmd += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels (NOLOCK) WHERE ChannelID=" + pChannelID + ")";
                // pSQLWhere is appended right after the built conditions, so any extra filter has
                // to start with a space and a connective such as " AND". A null value throws on
                // Trim, and the catch block turns that into a null result.
                if (pSQLWhere.Trim().Length > 0)
                    lSQLSelectCmd += pSQLWhere;
                lSQLSelectCmd += " ORDER BY VenueID,ReservationID";

                lSQLConnection.Open();

                // The date parameters carry only the date part. The in-memory night calculation
                // below, however, receives the original pStartDate and pEndDate, including any
                // time of day.
                SqlCommand lSQLCommand = new SqlCommand(lSQLSelectCmd, lSQLConnection);
                lSQLCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                lSQLCommand.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                lSQLDataReader = lSQLCommand.ExecuteReader();
                while (lSQLDataReader.Read())
                {
                    // iRet walks the columns in SELECT order, so every read below must stay in the
                    // same sequence as the column list. Inserting a read or moving the
                    // accommodation calculation would shift every later column.
                    int iRet = 0;
                    reportInfo lInfo = new reportInfo();
                    lInfo.PMSFolio = SdlDB.SQLGetId(lSQLDataReader, iRet++);
                    lInfo.CRSFolio = SdlDB.SQLGetId(lSQLDataReader, iRet++);
                    lInfo.Room = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.RoomType = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.GuestName = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.BookedBy = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.IntTourOp = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.PaymentResponsibility = SdlDB.SQLGetString(lSQLDataReader, iRet++);
                    lInfo.ArrivalDate = lSQLDataReader.GetDateTime(iRet++);
                    lInfo.DepartureDate = lSQLDataReader.GetDateTime(iRet++);

                    int lStatus = SdlDB.SQLGetId(lSQLDataReader, iRet++);
                    string lStatusString = "";
                    // Only five status values get a label, and any other status leaves the text
                    // empty. The last case matches the bitwise OR of two status values, so it
                    // applies only when the stored id equals that combined number.
                    switch (lStatus)
                    {
                        case (int)ReservationStatus.ProvisionalOpen:
                            lStatusString = "Provisional";
                            break;
                        case (int)ReservationStatus.Confirmed:
                            lStatusString = "Confirmed";
                            break;
                        case (int)ReservationStatus.Arrived:
                            lStatusString = "In House";
                            break;
                        case (int)ReservationStatus.CheckedOut:
                            lStatusString = "Checked Out";
                            break;
                        case (int)ReservationStatus.CheckedOut | (int)ReservationStatus.CheckedIn:
                            lStatusString = "Active Out";
                            break;
                    }
                    lInfo.Status = lStatusString;

                    lInfo.Adults = lSQLDataReader.IsDBNull(iRet) ? (short)0 : lSQLDataReader.GetInt16(iRet); iRet++;
                    lInfo.Child1 = lSQLDataReader.IsDBNull(iRet) ? (short)0 : lSQLDataReader.GetInt16(iRet); iRet++;
                    lInfo.Child2 = lSQLDataReader.IsDBNull(iRet) ? (short)0 : lSQLDataReader.GetInt16(iRet); iRet++;
                    lInfo.Child3 = lSQLDataReader.IsDBNull(iRet) ? (short)0 : lSQLDataReader.GetInt16(iRet); iRet++;
                    lInfo.SingleRate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.SharingRate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.ExtraRate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.UnitRate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.Child1Rate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.Child2Rate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.Child3Rate = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    // Calculate Accomodation
                    decimal lAccomAmountInclVAT = getReportAccomAmount(lInfo, pStartDate, pEndDate);
                    // VAT is taken out of the inclusive amount rather than added on top, so
                    // AccomExclVAT plus VatAmount always equals AccomInclVAT.
                    decimal lVATAmount = getReportVATAmount(lAccomAmountInclVAT);
                    lInfo.VatAmount = lVATAmount;
                    lInfo.AccomInclVAT = lAccomAmountInclVAT;
                    lInfo.AccomExclVAT = lAccomAmountInclVAT - lVATAmount;
                    // Calculate Extras
                    lInfo.Extras = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    // Payments
                    lInfo.Payment1 = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    lInfo.Payment2 = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    // Balance
                    lInfo.Balance = lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetDecimal(iRet); iRet++;
                    // Add venue
                    lInfo.VenueID = Convert.ToInt32(lSQLDataReader.IsDBNull(iRet) ? 0 : lSQLDataReader.GetInt32(iRet)); iRet++;
                    // Add to list
                    rv.Add(lInfo);
                }
                lSQLDataReader.Close();
                lSQLConnection.Close();
            }
            catch (Exception lEx)
            {
                lSQLConnection.Close();
                SdlDB.WriteLog(lEx, pVenueID, SdlDB.LogType.System);
                return null;
            }
            return rv;
        }

        /// <summary>
        /// Computes the accommodation amount for the part of a stay that falls inside the period.
        /// First it finds the number of nights, then it prices them. The branches are tested in
        /// order and the first match wins. For a stay with arrival equal to pStartDate and
        /// departure on or before pEndDate, the first branch handles it, with the same result the
        /// second would give.
        /// </summary>
        private static decimal getReportAccomAmount(reportInfo pInfo, DateTime pStartDate, DateTime pEndDate)
        {
            decimal lAccomAmountInclVat = 0;
            // First we need to calculate the amount of days within the period
            int lDays = 0;

            if (pInfo.ArrivalDate <= pStartDate && pInfo.DepartureDate > pStartDate && pInfo.DepartureDate <= pEndDate)
            {
                // For a stay that starts on or before the period start and departs by the period
                // end, nights are counted from the period start to departure. Example: period starting on the 10th, arrival on
                // the 8th, departure on the 12th gives 2 nights. If no branch matches, lDays stays
                // 0 and the amount is 0.
                lDays = (pInfo.DepartureDate.Date - pStartDate.Date).Days;
            }
            else if (pInfo.ArrivalDate >= pStartDate && pInfo.DepartureDate <= pEndDate)
            {
                // This branch covers a stay wholly inside the period, counted arrival to
                // departure. For example, arrival on the 10th and departure on the 13th gives 3
                // nights.
                lDays = (pInfo.DepartureDate.Date - pInfo.ArrivalDate.Date).Days;
            }
            else if (pInfo.ArrivalDate >= pStartDate && pInfo.ArrivalDate <= pEndDate && pInfo.DepartureDate > pEndDate)
            {
                // This branch covers a stay that arrives within the period and leaves after it,
                // counting through the end date inclusive. For example, a period ending on the
                // 15th and arrival on the 14th gives 2 nights.
                lDays = (pEndDate.Date - pInfo.ArrivalDate.Date).Days + 1;
            }
            else if (pInfo.ArrivalDate < pStartDate && pInfo.DepartureDate > pEndDate)
            {
                // This branch covers a stay that spans the whole period, counting every day from
                // start to end inclusive. For example, a period from the 10th to the 15th gives 6
                // nights.
                lDays = (pEndDate.Date - pStartDate.Date).Days + 1;
            }

            // Then we multiply that with the rates
            if (pInfo.UnitRate > 0)
            {
                // A positive unit rate prices the whole room per night, whatever the occupancy,
                // and child rates are then ignored.
                lAccomAmountInclVat = pInfo.UnitRate * lDays;
            }
            else
            {
                // Only the first positive adult rate, checked in the order single, sharing, extra,
                // is used, and it is multiplied by the number of adults. Each child rate is then
                // added for its own head count. For example, a single rate of 100 with 2 adults
                // over 3 nights is 600, and a Child1 rate of 50 for one child adds 150, giving
                // 750.
                if (pInfo.SingleRate > 0)
                {
                    lAccomAmountInclVat = pInfo.SingleRate * pInfo.Adults * lDays;
                }
                else if (pInfo.SharingRate > 0)
                {
                    lAccomAmountInclVat = pInfo.SharingRate * pInfo.Adults * lDays;
                }
                else if (pInfo.ExtraRate > 0)
                {
                    lAccomAmountInclVat = pInfo.ExtraRate * pInfo.Adults * lDays;
                }
                lAccomAmountInclVat += (pInfo.Child1Rate * pInfo.Child1 * lDays);
                lAccomAmountInclVat += (pInfo.Child2Rate * pInfo.Child2 * lDays);
                lAccomAmountInclVat += (pInfo.Child3Rate * pInfo.Child3 * lDays);
            }

            return lAccomAmountInclVat;
        }

        private static decimal getReportVATAmount(decimal pAccomTotal)
        {
            // Returns 14/114 of the amount including VAT. For example, 114.00 gives 14.00, leaving
            // 100.00 excluding VAT. A zero total gives zero.
            return (pAccomTotal * 14) / 114;
        }

        /// <summary>
        /// Loads every active reservation in the group whose master id is pGroupID. Each member is
        /// loaded through the single-id load overload, and a reservation is added only when that
        /// load returns true. Returns null, not an empty array, when pGroupID is 0 or less or when
        /// no member loads. Failures are logged with venue -1 and rethrown wrapped.
        /// </summary>
        public static SdlReservation[] LoadGroup(int pGroupID)
        {
            SdlReservation lReservation;
            SdlReservation[] lReservations = null;
            SqlDataReader lSQLDataReader;
            SqlConnection mConnection = SdlDB.newConnection();

            try
            {
                // This check sits inside the try after the connection object has been created, but
                // it returns before the connection is opened.
                if (pGroupID <= 0)
                    return lReservations;

                string lSqlCmd = "SELECT Row_ReservationID FROM SdReservations (NOLOCK) WHERE CRS_GroupReservationID=" + pGroupID.ToString() + " AND IsActive=" + SdlDB.SQLBoolean(true);
                mConnection.Open();
                SqlCommand cmd = new SqlCommand(lSqlCmd, mConnection);
                lSQLDataReader = cmd.ExecuteReader();
                while (lSQLDataReader.Read())
                {
                    lReservation = new SdlReservation();
                    // Each member gets a fresh instance, so the clones from the list-based load
                    // are not involved here. The array is passed by ref so that addResToResArray
                    // can replace the reference it starts with, which is initially null.
                    if (lReservation.load(SdlDB.SQLGetId(lSQLDataReader, 0))) addResToResArray(lReservation, ref lReservations);
                }
                lSQLDataReader.Close();
                mConnection.Close();
            }
            catch (Exception lEx)
            {
                mConnection.Close();
                SdlDB.WriteLog(lEx, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservations...", lEx);
            }
            return lReservations;
        }
    }
}
