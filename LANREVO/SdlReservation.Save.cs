/*
 * Writes a reservation to the SdReservations table and records undownloadable web reservations in
 * SdUndownloadables. save checks that a venue and contacts exist, resolves a room (product) and
 * product type, refreshes the booked-by email and phone, and decides between INSERT and UPDATE by
 * checking whether the stored row id still exists. It then builds parameterised SQL whose column
 * list depends on saveRates and updateLastSaved, runs it, and goes on to save contacts, the
 * booked-by account, rates, extras and group ids, all keyed by mRow_ReservationID.
 * saveBookedByAccount creates a venue-level tour operator account when the lookups find none.
 * IsUndownloadable and NBridgeAddToUndownloadables read and insert SdUndownloadables rows. save
 * changes instance fields as it goes (mProductID, mIsTempStorage, mRow_ReservationID, mCreatedOn,
 * mWebUpdated), so a failed save can leave the object partly updated.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// Returns true only when the INSERT gives back a positive row id or the UPDATE affects at
        /// least one row. It returns false without running any SQL when the venue, contacts or a
        /// room are missing. Any exception after those checks is logged and rethrown, wrapped with
        /// the row id in its message. saveRates is forced to true for new rows, so an insert always
        /// stores the rate columns.
        /// </summary>
        public bool save(bool saveRates, bool saveExtras, bool updateLastSaved = true)
        {
            // These three guards need a positive venue id and at least one contact. A null array
            // and an empty array both return false before a connection is used.
            if (mVenueID <= 0) 
            {
                return false;
            }
            else if (this.mContacts == null)
            {
                return false;
            }
            else if (this.mContacts.Length == 0)
            {
                return false;
            }

            Boolean lWasOk = false, lAddingNew = false;
            SqlCommand lCom;
            // The connection is created here but opened only just before the statement runs. It is
            // closed on the normal path and in the catch block.
            SqlConnection lCon = SdlDB.newConnection();
            int lCount, lRows;
            string lText;

            try
            {
                //Get A ProductID
                if (this.mProductID <= 0)
                {
                    // A positive result is an available room of the requested type at this venue
                    // and channel for the arrival and departure dates. Zero or below means none
                    // was free, and the fallback below runs.
                    this.mProductID = SdlRoom.getFirstAvailRoom(this.mProductTypeID, this.mDateArrival.Date, this.mDateDeparture.Date,this.mVenueID,this.mChannelID); 
                    if (this.mProductID <= 0)
                    {
                        mIsTempStorage = true;//placed on a temp room so can be swapped back to a proper room later
                        // The fallback asks getProductID for a room of the same type, venue and
                        // channel. If that finds nothing and a channel is set, it tries again with
                        // channel -1.
                        this.mProductID = SdlRoom.getProductID(this.mProductTypeID,this.mVenueID,this.mChannelID);
                        if (this.mProductID <= 0 && this.mChannelID > 0)
                        {
                            this.mProductID = SdlRoom.getProductID(this.mProductTypeID, this.mVenueID, -1);    //Add any generic room of that type from the hotel
                        }
                        if (this.mProductID <= 0) //No valid room to store in
                        {
                            // If no room can be found, the method returns false before writing
                            // anything. mIsTempStorage stays true on the object.
                            return false;
                        }
                    }
                }
                //Get A ProductTypeID - (cancelled reservations don't have)
                if (this.mProductTypeID <= 0)
                {
                    // This runs after the room is resolved, so a reservation that came without a
                    // type gets it from the chosen product.
                    this.mProductTypeID = SdlRoom.GetProductTypeID(this.mProductID, this.mVenueID);
                }

                if (saveRates == true) //Work out commission deducted etc
                {
                    // Commission details are recalculated only when rates are being saved. A save
                    // that skips rates keeps the commission fields already on the object.
                    setCommDetails();
                }

                //Check This Is A Commissionable Account (e.g ITO's have commission)
                if (string.IsNullOrEmpty(this.mBookedByName) == false && string.IsNullOrEmpty(this.mBookedByContactPerson) == false)
                {
                    // Stored email and phone values are replaced only by non-empty values from the
                    // account lookup. Blank results leave the current values unchanged.
                    SdlAccount.AccContactDetails ContactDetails = SdlAccount.GetAccountContactDetails(this.mBookedByName, this.mBookedByContactPerson,this.mVenueID,this.mChannelID);
                    if (string.IsNullOrEmpty(ContactDetails.ContactEmail) == false)
                    {
                        this.mBookedByEmail = ContactDetails.ContactEmail;
                    }
                    if (string.IsNullOrEmpty(ContactDetails.ContactTell) == false)
                    {
                        this.mBookedByTell = ContactDetails.ContactTell;
                    }
                }

                //check Row_ReservationID Exists
                if (this.mRow_ReservationID <= 0)
                {
                    // With no row id but a positive reservation id, getRow_ReservationID looks up
                    // the row. A positive result makes this save an UPDATE.
                    if (this.mReservationID > 0) //V1.1 May 09
                    {
                        this.mRow_ReservationID = this.getRow_ReservationID();
                        if (this.mRow_ReservationID > 0 && FromPMS()) mCreatedOn = System.DateTime.Now;//for external created-on times have not been passed from downloaded resns - so set old ones to the correct created on date
                    }
                }
                else
                {
                    // A positive row id is checked against the table first. If the row has gone,
                    // the row id and both CRS group ids are reset to -1, so the reservation is
                    // inserted as a new row and is not linked to the old groups.
                    lCount = SdlDB.countRows("SdReservations", " WHERE Row_ReservationID=" + this.mRow_ReservationID, SdlDB.newConnection());
                    if (lCount <= 0)
                    {
                        this.mRow_ReservationID = -1;                    
                        this.mCRS_GroupID = -1;
                        this.mCRS_GlobalGroupID = -1;
                    }
                }

                // Only for these two handler names, a nonzero value from the ReservationStatusID
                // property is copied into the field that the SQL writes.
                if (InternationalGroundHandler == "eRes" || InternationalGroundHandler == "SiteMinder")
                {
                    if (this.ReservationStatusID != 0) //0 = null or not set
                    {
                        mReservationStatusID = this.ReservationStatusID;
                    }
                }

                //Create SQL
                if (this.mRow_ReservationID <= 0)
                {
                    // A new row always sets its creation time now. Forcing saveRates to true
                    // matters because the INSERT always names the rate columns. Without it, the
                    // rate parameters below would not be added, and the statement would refer to
                    // parameters that were never declared.
                    mCreatedOn = DateTime.Now;
                    lAddingNew = true;
                    saveRates = true;
                    // The column list must stay in the same order as the VALUES list below. Adding
                    // a column means adding it in both places and adding its parameter.
                    lText = "INSERT INTO SdReservations (" +
                                          "ReservationID,VenueID,ReservationStatusID,ProductID,ChannelID,GroupFolio,DepositTotal,PayByID,Adults,Child1,Child2,Child3,PayByChannel,CommissionDeducted,LevyIncluded," +
                                          "CommissionPerc,TaxPerc,LevyPerc,Remarks,WebResNumber,RateName,CommissionAmount,AccommodationTotal,TaxAmount,LevyAmount," +
                                          "PricePerDaySingle,PricePerDaySharing,PricePerDayExtraAdult,PricePerDayAdult4,PricePerDayAdult5,PricePerDayAdult6,PricePerDayAdult7,PricePerDayAdult8,PricePerDayAdult9p,PricePerDayUnit,PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,PricePerDayPerPerson," +
                                          "NoChargeSingleAdult,NoChargeSharingAdult,NoChargeExtraAdult,NoChargeUnitPrice,NoChargeChild1,NoChargeChild2,NoChargeChild3,DateArrival,DateDeparture,ReservationActionID,LocalGroundHandler,InternationalGroundHandler,CancelAmendedDate,CancelAmendedUserID,Voucher," +
                                          "PayByName,BookedByName,BookedByTell,BookedByContactPerson,SourceCode,MarketCode,ProductTypeID,CreatedBy,DateCreated,IsActive,TimeArrive,TimeDepart,GroupName,CRS_GroupReservationID,CRS_GlobalGroupID,CRS_MustBeCanceled,IsTempStorage,CRSContactID,PMSContactID,ChargeMasterRoom,NoShow,IsInvoiced,Payment1Amount,Payment1BankDate,Payment1Type," +
                                          "Payment2Amount,Payment2BankDate,Payment2Type,CancelReason,CancelUser,HeldDate,Held_UserID,Referral,FromVenueID,BookedByEmail,LockCommission,AccountID,FromOwnWebsite,OnlineAccommodationTotal,RateNameID,FromChannelID,NoMove,ReservationText1,ReservationText2,ReservationText3,ReservationText4,DepositPerc,SurveyUploaded,SurveyManualControl";

                    lText += ",WebUpdated,LastSaved";

                    // LastDownloaded is included only when the caller passes updateLastSaved =
                    // false. Its parameter is added under the same condition, so the two must
                    // change together.
                    if (!updateLastSaved) lText += ",LastDownloaded";

                    // OUTPUT inserted.Row_ReservationID returns the new row's id as a single
                    // value, which ExecuteScalar reads after the insert.
                    lText += ",RoomReservationID,BookingComMarketCode " +
                                          ") OUTPUT inserted.Row_ReservationID " +
                                          " VALUES " +
                                          "(" +
                                          "@ReservationID,@VenueID,@ReservationStatusID,@ProductID,@ChannelID,@GroupFolio,@DepositTotal,@PayByID,@Adults,@Child1,@Child2,@Child3,@PayByChannel,@CommissionDeducted,@LevyIncluded," +
                                          "@CommissionPerc,@TaxPerc,@LevyPerc,@Remarks,@WebResNumber,@RateName,@CommissionAmount,@AccommodationTotal,@TaxAmount,@LevyAmount," +
                                          "@PricePerDaySingle,@PricePerDaySharing,@PricePerDayExtraAdult,@PricePerDayAdult4,@PricePerDayAdult5,@PricePerDayAdult6,@PricePerDayAdult7,@PricePerDayAdult8,@PricePerDayAdult9p,@PricePerDayUnit,@PricePerDayChild1,@PricePerDayChild2,@PricePerDayChild3,@PricePerDayPerPerson," +
                                          "@NoChargeSingleAdult,@NoChargeSharingAdult,@NoChargeExtraAdult,@NoChargeUnitPrice,@NoChargeChild1,@NoChargeChild2,@NoChargeChild3,@DateArrival,@DateDeparture,@ReservationActionID,@LocalGroundHandler,@InternationalGroundHandler,@CancelAmendedDate,@CancelAmendedUserID,@Voucher," +
                                          "@PayByName,@BookedByName,@BookedByTell,@BookedByContactPerson,@SourceCode,@MarketCode,@ProductTypeID,@CreatedBy,@DateCreated,@IsActive,@TimeArrive,@TimeDepart,@GroupName,@CRS_GroupReservationID,@CRS_GlobalGroupID,@CRS_MustBeCanceled,@IsTempStorage,@CRSContactID,@PMSContactID,@ChargeMasterRoom,@NoShow,@IsInvoiced,@Payment1Amount,@Payment1BankDate,@Payment1Type," +
                                          "@Payment2Amount,@Payment2BankDate,@Payment2Type,@CancelReason,@CancelUser,@HeldDate,@Held_UserID,@Referral,@FromVenueID,@BookedByEmail,@LockCommission,@AccountID,@FromOwnWebsite,@OnlineAccommodationTotal,@RateNameID,@FromChannelID,@NoMove,@ReservationText1,@ReservationText2,@ReservationText3,@ReservationText4,@DepositPerc,@SurveyUploaded,@SurveyManualControl";

                    lText += ",@WebUpdated,@LastSaved";

                    if (!updateLastSaved) lText += ",@LastDownloaded";

                    lText += ",@RoomReservationID,@BookingComMarketCode)";
                }
                else
                {
                    // The UPDATE does not touch DepositTotal, CreatedBy, DateCreated, AccountID,
                    // OnlineAccommodationTotal or RoomReservationID, so those keep the values
                    // written when the row was inserted.
                    lText = "UPDATE SdReservations SET ReservationID=@ReservationID,VenueID=@VenueID,ReservationStatusID=@ReservationStatusID,ProductID=@ProductID,ChannelID=@ChannelID,GroupFolio=@GroupFolio," +
                                "PayByID=@PayByID,Adults=@Adults,Child1=@Child1,Child2=@Child2,Child3=@Child3,PayByChannel=@PayByChannel,CommissionDeducted=@CommissionDeducted,LevyIncluded=@LevyIncluded," +
                                "CommissionPerc=@CommissionPerc,TaxPerc=@TaxPerc,LevyPerc=@LevyPerc,Remarks=@Remarks,WebResNumber=@WebResNumber,CommissionAmount=@CommissionAmount,AccommodationTotal=@AccommodationTotal,TaxAmount=@TaxAmount,LevyAmount=@LevyAmount";
                    
                    // Rate columns are updated only when rates are being saved. This matches the
                    // conditional rate parameters, so a save without rates leaves the stored
                    // prices and rate name as they are.
                    if (saveRates == true)
                    {
                        lText += ",PricePerDaySingle=@PricePerDaySingle,PricePerDaySharing=@PricePerDaySharing,PricePerDayExtraAdult=@PricePerDayExtraAdult,PricePerDayAdult4=@PricePerDayAdult4,PricePerDayAdult5=@PricePerDayAdult5,PricePerDayAdult6=@PricePerDayAdult6,PricePerDayAdult7=@PricePerDayAdult7,PricePerDayAdult8=@PricePerDayAdult8,PricePerDayAdult9p=@PricePerDayAdult9p,PricePerDayUnit=@PricePerDayUnit,PricePerDayChild1=@PricePerDayChild1,PricePerDayChild2=@PricePerDayChild2,PricePerDayChild3=@PricePerDayChild3,NoChargeSingleAdult=@NoChargeSingleAdult,NoChargeSharingAdult=@NoChargeSharingAdult,NoChargeExtraAdult=@NoChargeExtraAdult,NoChargeUnitPrice=@NoChargeUnitPrice,NoChargeChild1=@NoChargeChild1,NoChargeChild2=@NoChargeChild2,NoChargeChild3=@NoChargeChild3,PricePerDayPerPerson=@PricePerDayPerPerson,RateName=@RateName,RateNameID=@RateNameID";
                    }
                    lText += ",DateArrival=@DateArrival,DateDeparture=@DateDeparture,ReservationActionID=@ReservationActionID,LocalGroundHandler=@LocalGroundHandler,InternationalGroundHandler=@InternationalGroundHandler,CancelAmendedDate=@CancelAmendedDate,CancelAmendedUserID=@CancelAmendedUserID,Voucher=@Voucher," +
                                "PayByName=@PayByName,BookedByName=@BookedByName,BookedByTell=@BookedByTell,BookedByContactPerson=@BookedByContactPerson,SourceCode=@SourceCode,MarketCode=@MarketCode,ProductTypeID=@ProductTypeID,IsActive=@IsActive,TimeArrive=@TimeArrive,TimeDepart=@TimeDepart,GroupName=@GroupName,CRS_GroupReservationID=@CRS_GroupReservationID,CRS_GlobalGroupID=@CRS_GlobalGroupID,CRS_MustBeCanceled=@CRS_MustBeCanceled,IsTempStorage=@IsTempStorage,CRSContactID=@CRSContactID,PMSContactID=@PMSContactID,ChargeMasterRoom=@ChargeMasterRoom,NoShow=@NoShow,IsInvoiced=@IsInvoiced,Payment1Amount=@Payment1Amount,Payment1BankDate=@Payment1BankDate,Payment1Type=@Payment1Type," +
                                "Payment2Amount=@Payment2Amount,Payment2BankDate=@Payment2BankDate,Payment2Type=@Payment2Type,CancelReason=@CancelReason,CancelUser=@CancelUser,HeldDate=@HeldDate,Held_UserID=@Held_UserID,Referral=@Referral,FromVenueID=@FromVenueID,BookedByEmail=@BookedByEmail,LockCommission=@LockCommission,FromOwnWebsite=@FromOwnWebsite,FromChannelID=@FromChannelID,NoMove=@NoMove,ReservationText1=@ReservationText1,ReservationText2=@ReservationText2,ReservationText3=@ReservationText3,ReservationText4=@ReservationText4,DepositPerc=@DepositPerc,SurveyUploaded=@SurveyUploaded,SurveyManualControl=@SurveyManualControl";

                    lText += ",WebUpdated=@WebUpdated,LastSaved=@LastSaved";

                    if (!updateLastSaved) lText += ",LastDownloaded=@LastDownloaded";

                    // The row is matched on Row_ReservationID, whose parameter is added after all
                    // the field parameters.
                    lText += ",BookingComMarketCode=@BookingComMarketCode WHERE Row_ReservationID=@Row_ReservationID";
                }

                // One parameter set serves both statements. Parameters that the chosen statement
                // does not use, such as @Row_ReservationID for an INSERT or @DepositTotal for an
                // UPDATE, are declared but ignored by SQL Server.
                lCom = new SqlCommand(lText, lCon);

                //ReservationID
                lCom.Parameters.Add("@ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mReservationID);
                lCom.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mVenueID);
                lCom.Parameters.Add("@ReservationStatusID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mReservationStatusID);
                lCom.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mProductID);
                lCom.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mChannelID);
                lCom.Parameters.Add("@GroupFolio", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mGroupFolio);
                lCom.Parameters.Add("@DepositTotal", SqlDbType.Decimal).Value = this.mDepositTotal;
                lCom.Parameters.Add("@PayByID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mPayByID);
                lCom.Parameters.Add("@Adults", SqlDbType.SmallInt).Value = this.mAdults;
                lCom.Parameters.Add("@Child1", SqlDbType.SmallInt).Value = this.mChild1;
                lCom.Parameters.Add("@Child2", SqlDbType.SmallInt).Value = this.mChild2;
                lCom.Parameters.Add("@Child3", SqlDbType.SmallInt).Value = this.mChild3;
                lCom.Parameters.Add("@PayByChannel", SqlDbType.Bit).Value = this.mPayByChannel;
                lCom.Parameters.Add("@CommissionDeducted", SqlDbType.Bit).Value = this.mCommissionDeducted;
                lCom.Parameters.Add("@LevyIncluded", SqlDbType.Bit).Value = this.mLevyIncluded;
                lCom.Parameters.Add("@CommissionPerc", SqlDbType.Real).Value = this.mCommissionPerc;
                lCom.Parameters.Add("@TaxPerc", SqlDbType.Real).Value = this.mTaxPerc;
                lCom.Parameters.Add("@LevyPerc", SqlDbType.Real).Value = this.mLevyPerc;
                lCom.Parameters.Add("@Remarks", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mRemarks, true);
                // When a VCS reference exists, the web reservation number is rebuilt as "S-" plus
                // the reference before the parameter reads mWebResNumber. For example, the
                // reference "ABC" gives "S-ABC".
                if (!string.IsNullOrEmpty(this.mVCSReference))
                {
                    WebResNumber = "S-" + this.mVCSReference;
                }
                lCom.Parameters.Add("@WebResNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mWebResNumber, true);
                
                lCom.Parameters.Add("@CommissionAmount", SqlDbType.Decimal).Value = this.mCommissionAmount;
                lCom.Parameters.Add("@AccommodationTotal", SqlDbType.Decimal).Value = this.mAccommodationTotal;
                lCom.Parameters.Add("@TaxAmount", SqlDbType.Decimal).Value = this.mTaxAmount;
                lCom.Parameters.Add("@LevyAmount", SqlDbType.Decimal).Value = this.mLevyAmount;

                // This block must follow the same saveRates condition as the rate columns in the
                // SQL. For new rows it always runs, because saveRates was forced to true.
                if (saveRates == true)
                {
                    lCom.Parameters.Add("@PricePerDaySingle", SqlDbType.Decimal).Value = this.mPricePerDaySingle;
                    lCom.Parameters.Add("@PricePerDaySharing", SqlDbType.Decimal).Value = this.mPricePerDaySharing;
                    lCom.Parameters.Add("@PricePerDayExtraAdult", SqlDbType.Decimal).Value = this.mPricePerDayExtraAdult;
                    lCom.Parameters.Add("@PricePerDayAdult4", SqlDbType.Decimal).Value = this.mPricePerDayAdult4;
                    lCom.Parameters.Add("@PricePerDayAdult5", SqlDbType.Decimal).Value = this.mPricePerDayAdult5;
                    lCom.Parameters.Add("@PricePerDayAdult6", SqlDbType.Decimal).Value = this.mPricePerDayAdult6;
                    lCom.Parameters.Add("@PricePerDayAdult7", SqlDbType.Decimal).Value = this.mPricePerDayAdult7;
                    lCom.Parameters.Add("@PricePerDayAdult8", SqlDbType.Decimal).Value = this.mPricePerDayAdult8;
                    lCom.Parameters.Add("@PricePerDayAdult9p", SqlDbType.Decimal).Value = this.mPricePerDayAdult9p;
                    lCom.Parameters.Add("@PricePerDayUnit", SqlDbType.Decimal).Value = this.mPricePerDayUnit;
                    lCom.Parameters.Add("@PricePerDayChild1", SqlDbType.Decimal).Value = this.mPricePerDayChild1;
                    lCom.Parameters.Add("@PricePerDayChild2", SqlDbType.Decimal).Value = this.mPricePerDayChild2;
                    lCom.Parameters.Add("@PricePerDayChild3", SqlDbType.Decimal).Value = this.mPricePerDayChild3;
                    lCom.Parameters.Add("@NoChargeSingleAdult", SqlDbType.Bit).Value = this.mNoChargeSingleAdult;
                    lCom.Parameters.Add("@NoChargeSharingAdult", SqlDbType.Bit).Value = this.mNoChargeSharingAdult;
                    lCom.Parameters.Add("@NoChargeExtraAdult", SqlDbType.Bit).Value = this.mNoChargeExtraAdult;
                    lCom.Parameters.Add("@NoChargeUnitPrice", SqlDbType.Bit).Value = this.mNoChargeUnitPrice;
                    lCom.Parameters.Add("@NoChargeChild1", SqlDbType.Bit).Value = this.mNoChargeChild1;
                    lCom.Parameters.Add("@NoChargeChild2", SqlDbType.Bit).Value = this.mNoChargeChild2;
                    lCom.Parameters.Add("@NoChargeChild3", SqlDbType.Bit).Value = this.mNoChargeChild3;
                    lCom.Parameters.Add("@PricePerDayPerPerson", SqlDbType.Int).Value = this.mPricePerDayPerPerson;
                    lCom.Parameters.Add("@RateName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRateName, true);
                    lCom.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mRateNameID);
                }
                // Arrival and departure are stored with the time of day removed. For example,
                // 14:30 on a given day is saved as midnight of that day.
                lCom.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = this.mDateArrival.Date;
                lCom.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = this.mDateDeparture.Date;
                lCom.Parameters.Add("@ReservationActionID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mReservationActionID);
                lCom.Parameters.Add("@LocalGroundHandler", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mLocalGroundHandler, true);
                lCom.Parameters.Add("@InternationalGroundHandler", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mInternationalGroundHandler, true);
                lCom.Parameters.Add("@CancelAmendedDate", SqlDbType.DateTime).Value = this.mCancelAmendedDate;
                lCom.Parameters.Add("@CancelAmendedUserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mCancelAmendedUserID);
                lCom.Parameters.Add("@Voucher", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mVoucher, true);
                
                //PayBy
                lCom.Parameters.Add("@PayByName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mPayByName, true);
                lCom.Parameters.Add("@BookedByName", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookedByName, true);
                lCom.Parameters.Add("@BookedByTell", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookedByTell, true);
                lCom.Parameters.Add("@BookedByContactPerson", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookedByContactPerson, true);
                lCom.Parameters.Add("@SourceCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mSourceCode, true);
                lCom.Parameters.Add("@MarketCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mMarketCode, true);
                
                //Other
                lCom.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mProductTypeID);
                lCom.Parameters.Add("@CreatedBy", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mCreatedBy, true); 
                // DateCreated is used only by the INSERT. On an UPDATE the stored creation date is
                // never overwritten.
                lCom.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = this.mCreatedOn;
                lCom.Parameters.Add("@IsActive", SqlDbType.Bit).Value = this.mIsActive;
                lCom.Parameters.Add("@TimeArrive", SqlDbType.VarChar).Value = this.mTimeArive;
                lCom.Parameters.Add("@TimeDepart", SqlDbType.VarChar).Value = this.mTimeDepart;
                lCom.Parameters.Add("@GroupName", SqlDbType.NVarChar).Value = this.mGroupName;
                lCom.Parameters.Add("@CRS_GroupReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mCRS_GroupID);
                lCom.Parameters.Add("@CRS_GlobalGroupID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mCRS_GlobalGroupID);
                lCom.Parameters.Add("@CRS_MustBeCanceled", SqlDbType.Bit).Value = this.mCRS_MustBeCanceled;
                lCom.Parameters.Add("@IsTempStorage", SqlDbType.Bit).Value = this.mIsTempStorage;
                lCom.Parameters.Add("@CRSContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mCRSContactID);
                lCom.Parameters.Add("@PMSContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mPMSContactID);
                lCom.Parameters.Add("@ChargeMasterRoom", SqlDbType.Bit).Value = this.mChargeMasterRoom;
                lCom.Parameters.Add("@NoShow", SqlDbType.Bit).Value = this.mNoShow;
                lCom.Parameters.Add("@IsInvoiced", SqlDbType.Bit).Value = this.mIsInvoiced;

                //Payment Details
                lCom.Parameters.Add("@Payment1Amount", SqlDbType.Decimal).Value = this.mPayment1Amount;
                lCom.Parameters.Add("@Payment1BankDate", SqlDbType.DateTime).Value = this.mPayment1BankDate;
                lCom.Parameters.Add("@Payment1Type", SqlDbType.VarChar).Value = this.mPayment1Type;
                lCom.Parameters.Add("@Payment2Amount", SqlDbType.Decimal).Value = this.mPayment2Amount;
                lCom.Parameters.Add("@Payment2BankDate", SqlDbType.DateTime).Value = this.mPayment2BankDate;
                lCom.Parameters.Add("@Payment2Type", SqlDbType.VarChar).Value = this.mPayment2Type;
                lCom.Parameters.Add("@CancelReason", SqlDbType.VarChar).Value = this.mCancelReason;
                lCom.Parameters.Add("@CancelUser", SqlDbType.VarChar).Value = this.mCancelUser;
                lCom.Parameters.Add("@HeldDate", SqlDbType.DateTime).Value = DateTime.Now.Date; //for the moment this always gets updated when the reservation is amended so it doesn't count as being held forever!
                lCom.Parameters.Add("@Held_UserID", SqlDbType.VarChar).Value = SdlDB.SQLSetIdParm(this.mHeld_UserID);
                lCom.Parameters.Add("@Referral", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mReferral, true);
                lCom.Parameters.Add("@FromVenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mFromVenueID);
                lCom.Parameters.Add("@BookedByEmail", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookedByEmail, true);
                lCom.Parameters.Add("@LockCommission", SqlDbType.Bit).Value = this.mLockCommission;
                lCom.Parameters.Add("@FromOwnWebsite", SqlDbType.Bit).Value = this.mFromOwnWebsite;

                // AccountID and OnlineAccommodationTotal are sent only for new rows.
                // OnlineAccommodationTotal therefore keeps the accommodation total from the first
                // save, even if later saves change AccommodationTotal.
                if (lAddingNew)
                {
                    lCom.Parameters.Add("@AccountID", SqlDbType.VarChar).Value = SdlDB.SQLSetIdParm(this.mAccountID);
                    lCom.Parameters.Add("@OnlineAccommodationTotal", SqlDbType.Decimal).Value = this.mAccommodationTotal;
                }   

                lCom.Parameters.Add("@FromChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mFromChannelID);
                lCom.Parameters.Add("@NoMove", SqlDbType.Bit).Value = this.mNoMove ;
                lCom.Parameters.Add("@ReservationText1", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mReservationText1, true); ;
                lCom.Parameters.Add("@ReservationText2", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mReservationText2, true); ;
                lCom.Parameters.Add("@ReservationText3", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mReservationText3, true); ;
                lCom.Parameters.Add("@ReservationText4", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mReservationText4, true); ;
                lCom.Parameters.Add("@DepositPerc", SqlDbType.Real).Value = this.mDepositPerc;
                lCom.Parameters.Add("@SurveyUploaded", SqlDbType.Bit).Value = this.mSurveyUploaded;
                lCom.Parameters.Add("@SurveyManualControl", SqlDbType.Bit).Value = this.mSurveyManualControl;

                // WebUpdated is true exactly when updateLastSaved is false, and LastDownloaded is
                // stamped in that same case. LastSaved is set to now on every save either way.
                this.mWebUpdated = updateLastSaved ? false : true;
                lCom.Parameters.Add("@WebUpdated", SqlDbType.Bit).Value = this.mWebUpdated;
                lCom.Parameters.Add("@LastSaved", SqlDbType.DateTime).Value = DateTime.Now;
                if (!updateLastSaved) lCom.Parameters.Add("@LastDownloaded", SqlDbType.DateTime).Value = DateTime.Now;

                lCom.Parameters.Add("@RoomReservationID", SqlDbType.VarChar).Value = SdlDB.setStringPar(mRoomReservationID, true);

                // For an UPDATE this parameter drives the WHERE clause. For an INSERT it carries
                // the reset or unset id and is not used.
                lCom.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mRow_ReservationID);
                lCom.Parameters.Add("@BookingComMarketCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mBookingComMarketCode, true);

                //Check Availability (signup error 19-2-13 if create new res then add account details - might call here before row_id has been assigned!)
                try
                {
                    // The availability check runs before the row is written, so for a new
                    // reservation mRow_ReservationID is not yet assigned. Its exceptions are
                    // logged and swallowed, so a failed check never stops the save.
                    this.checkAvailability(lAddingNew);
                }
                catch (Exception ex)
                {
                    SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
                }


                // The connection is opened only here, after all checks and lookups that use their
                // own connections are done.
                lCon.Open();

                if (lAddingNew == true)
                {
                    //Record Added ID Needed For Guest
                    this.mRow_ReservationID = (Int32)lCom.ExecuteScalar();
                    // The id comes from the OUTPUT clause. A null result would make the Int32 cast
                    // throw into the outer catch, and zero or below counts as failure.
                    lWasOk = (this.mRow_ReservationID > 0 ? true : false);
                }
                else
                {
                    // Zero affected rows means the row disappeared after the existence check, and
                    // save will return false.
                    lRows = lCom.ExecuteNonQuery();
                    lWasOk = lRows > 0 ? true : false;
                }

                // lCon is closed before the dependent saves, which are not given this connection.
                // Contacts, booked-by account, rates, extras (only when saveExtras) and group ids
                // then run whatever lWasOk is, all using the mRow_ReservationID set above.
                lCon.Close();

                //Save Reservation Contacts
                saveReservationContacts();

                //Save BookedBy Account if need (don't want ITO's to be a choice in Online account dropdown-so changed all ITO account selection to freeform text
                this.saveBookedByAccount();

                //Save Each Rate
                saveReservationRates(lAddingNew);

                //Saving Extras - old version saved extras in the Reservation-now saved seperately
                if (saveExtras) SdlExtraProduct.SaveAll(this.mRow_ReservationID, this.mExtraProducts);
                
                //Update GroupID of all linked reservations
                this.updateGroupID();
            }
            catch (Exception ex)
            {
                // The connection is closed and the error logged with the venue id. The exception
                // is then rethrown with the original as its inner exception, so the caller sees
                // the failure.
                lCon.Close();
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlReservation ID " + this.mRow_ReservationID.ToString(), ex);
            }

            //Return Result
            return lWasOk;
        }

        /// <summary>
        /// Returns false when there is no booked-by name. When an account is created, it returns
        /// the result of saving that account; otherwise it returns whether a save was needed.
        /// Exceptions are logged and swallowed, so the value then reflects only how far the checks
        /// got. save ignores this return value.
        /// </summary>
        private bool saveBookedByAccount()
        {
            //Save not save if
            //   a: BookedBy Account doesn't exist at all in created venue
            //   b: BookedBy Account doesn't exist in channel venue and the reservation has a channel
            Boolean lSaveNeeded = false;

            try
            {
                if (string.IsNullOrEmpty(mBookedByName)) return false;

                // For channels that are not online, the first check looks for a channel-level
                // account (venue -1). If that exists, or the channel is online, the second check
                // looks for a venue-level account (channel -1). For example, an online booking
                // whose name has no venue account leads to a new account.
                if (!SdlDB.IsOnlineChannel(this.mChannelID)) //only alter or save ITO accounts (not online account)
                {
                    lSaveNeeded = !SdlAccount.CheckIfAccountExists(mBookedByName, this.mChannelID, -1);
                }

                if (!lSaveNeeded)
                {
                    lSaveNeeded = !SdlAccount.CheckIfAccountExists(mBookedByName, -1, this.mVenueID);
                }

                if (lSaveNeeded)
                {
                    // Whichever check failed, the new account is always venue-level (ChannelID
                    // -1), typed as an international tour operator and named after the booked-by
                    // name.
                    SdlAccount lAccount = new SdlAccount()
                    {
                        CompanyName = this.mBookedByName,
                        ChannelID = -1,
                        VenueID = this.mVenueID,
                        Type = SdlAccount.GetAccountTypeText(AccountType.IntTourOperator)
                    };
                    return lAccount.save(); 
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
            }

            return lSaveNeeded;
        }



        /// <summary>
        /// Returns true for a null or empty number. Otherwise it returns true when at least one
        /// SdUndownloadables row has that WebResNumber, and false when the count is zero.
        /// </summary>
        public static bool IsUndownloadable(string pWebResNumber)
        {
            if (string.IsNullOrEmpty(pWebResNumber)) return true; //Changed So If BlankWebResNumber (e.g from Channel Rate Update) Not Downloadable 

            // Single quotes are doubled to keep the value inside the SQL string literal. For
            // example, O'Neil becomes 'O''Neil'.
            String lSQL = "WebResNumber='" + pWebResNumber.Replace("'", "''") + "'";
            Int32 lCount = SdlDB.countRows("SdUndownloadables", "WHERE " + lSQL, SdlDB.newConnection());

            if (lCount > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts one SdUndownloadables row built from this reservation's venue, dates, web
        /// reservation number and product type, plus the given hotel and room codes, with the
        /// current time as ActionDate. Errors are logged and swallowed, so the caller gets no
        /// signal that the insert failed.
        /// </summary>
        public void NBridgeAddToUndownloadables(string pHotelCode,string pNBridgeRoomCode)
        {
            //Creates A Record Of A Reservation That Has Been Cancelled Or Amended On PMS and Has Space In NBridge To Be Removed/Changed
            SqlConnection lCon = SdlDB.newConnection();

            try
            {
                //Create SQL                 
                String lText = "INSERT INTO SdUndownloadables (VenueID,HotelCode,ActionDate,DateArrival,DateDeparture,WebResNumber,RoomCode,ProductTypeID,GuestName " +
                            ") VALUES (@VenueID,@HotelCode,@ActionDate,@DateArrival,@DateDeparture,@WebResNumber,@RoomCode,@ProductTypeID,@GuestName)";

                lCon.Open();

                SqlCommand lCom = new SqlCommand(lText, lCon);
                lCom.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mVenueID);
                lCom.Parameters.Add("@HotelCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pHotelCode, true);
                lCom.Parameters.Add("@ActionDate", SqlDbType.DateTime).Value = DateTime.Now;
                lCom.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = this.mDateArrival.Date;
                lCom.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = this.mDateDeparture.Date;
                lCom.Parameters.Add("@WebResNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(this.mWebResNumber, true);
                lCom.Parameters.Add("@RoomCode", SqlDbType.VarChar).Value = SdlDB.setStringPar(pNBridgeRoomCode, true);
                lCom.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mProductTypeID);
                // The guest name is the first contact's display name, or "None" when the contact
                // array is null or empty.
                lCom.Parameters.Add("@GuestName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mContacts == null || mContacts.Length == 0 ? "None" : mContacts[0].getDisplayName(), true);
                lCom.ExecuteNonQuery();
                lCon.Close();
            }
            catch (Exception ex)
            {
                lCon.Close();
                SdlDB.WriteLog(ex,this.mVenueID,SdlDB.LogType.System);
            }

        }

    }
}
