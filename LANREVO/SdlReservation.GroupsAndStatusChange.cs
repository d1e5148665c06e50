/*
 * Manages reservation groups, dates, remarks, billing names and status changes against the
 * SdReservations table. Each method opens its own connection from SdlDB.newConnection and closes
 * it before returning. ChangeReservationStatus is the main status path. It checks the target
 * status, loads the group through getGroupInfo when asked, and for check-out asks allowCheckOut to
 * classify balances and uninvoiced transactions. It then saves the primary reservation and hands
 * the loaded members to changeGroupStatus. MakeActiveOut follows the same save-then-group order.
 * AllowCancel and AccommInvoiced answer invoice questions with single queries.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace LANREVO
{
    public partial class SdlReservation
    {
        /// <summary>
        /// For each CRSGroupInfo in the list, stamps its CRS group id onto every reservation with
        /// the matching PMS group folio and venue. The items run one after another with no
        /// transaction. If item three throws, items one and two stay updated, the error is logged
        /// and false is returned. An empty list returns true without touching the database. Any
        /// element that is not a CRSGroupInfo fails the foreach cast, which the catch turns into
        /// false.
        /// </summary>
        public static bool CreateGroupFromPMS(ArrayList pGroupDetail)
        {
            try
            {
                SqlConnection lConn = SdlDB.newConnection();
                string lStr = "Update SdReservations set CRS_GroupReservationID=@CRS_GroupReservationID Where GroupFolio=@GroupFolio AND VenueID=@VenueID";
                foreach (CRSGroupInfo val in pGroupDetail)
                {
                    // A fresh command per item keeps the three parameters from piling up on one
                    // command, while the single connection is opened and closed around each
                    // update.
                    SqlCommand lCmd = new SqlCommand(lStr, lConn);
                    lConn.Open();
                    lCmd.Parameters.Add("@CRS_GroupReservationID", System.Data.SqlDbType.Int).Value = val.CRSGroupID;
                    lCmd.Parameters.Add("@GroupFolio", System.Data.SqlDbType.Int).Value = val.PMSGroupID;
                    lCmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = val.VenueID;
                    lCmd.ExecuteNonQuery();
                    lConn.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// True only when the pay-by name holds real text other than the "&lt;Guest&gt;" marker,
        /// which ChangeGroupBookedByAndPayBy writes when the guest pays. Null, "" and "   " give
        /// false. Only the emptiness test trims, so " &lt;Guest&gt;" with a leading space counts as
        /// an account.
        /// </summary>
        public bool AccountPays()
        {
            if (mPayByName != null && mPayByName.Trim() != "" && mPayByName != "<Guest>")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the group reservation id stored on one reservation row, or -1 when the row does
        /// not exist or the column is NULL. Unlike the bool-returning updates, a database error is
        /// logged and then rethrown wrapped, so callers must handle exceptions.
        /// </summary>
        public static int GetGroupFolio(int pRow_ResID)
        {
            int lRetId = -1;
            SqlConnection lConn = SdlDB.newConnection();
            SqlCommand lCmd = new SqlCommand("Select CRS_GroupReservationID From SdReservations (NOLOCK) Where Row_ReservationID=@Row_ReservationID", lConn);

            try
            {
                lConn.Open();
                lCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = pRow_ResID;
                SqlDataReader lDataReader = lCmd.ExecuteReader();

                if (lDataReader.Read())
                {
                    lRetId = lDataReader.IsDBNull(0) ? -1 : lDataReader.GetInt32(0);
                }
                lDataReader.Close();
                lConn.Close();

                return lRetId;
            }
            catch (System.Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not get GroupFolio reservations", ex);
            }
        }

        /// <summary>
        /// Same lookup and error handling as GetGroupFolio, but reads CRS_GlobalGroupID. A missing
        /// row or NULL column again yields -1.
        /// </summary>
        public static int GetGlobalGroupFolio(int pRow_ResID)
        {
            int lRetId = -1;
            SqlConnection lConn = SdlDB.newConnection();
            SqlCommand lCmd = new SqlCommand("Select CRS_GlobalGroupID From SdReservations (NOLOCK) Where Row_ReservationID=@Row_ReservationID", lConn);

            try
            {
                lConn.Open();
                lCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = pRow_ResID;
                SqlDataReader lDataReader = lCmd.ExecuteReader();

                if (lDataReader.Read())
                {
                    lRetId = lDataReader.IsDBNull(0) ? -1 : lDataReader.GetInt32(0);
                }

                lDataReader.Close();
                lConn.Close();
                return lRetId;
            }
            catch (System.Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not get GlobalGroupFolio reservations", ex);
            }
        }

        /// <summary>
        /// Rejects a departure earlier than the arrival, but a same-day stay (pDepart == pArrive)
        /// passes. Any exception after that point is logged and reported as false, so the caller
        /// cannot tell which step failed.
        /// </summary>
        public static bool ChangeDate(int pRow_ResID, DateTime pArrive, DateTime pDepart)
        {
            if (pDepart < pArrive)
            {
                return false;
            }
            try
            {
                // updateAvail runs once while the old dates are still stored and once after the
                // new dates are written. SetLastSaved is reached only when all three steps
                // succeed.
                updateAvail(pRow_ResID);
                SqlConnection lConn = SdlDB.newConnection();
                SqlCommand lCmd = new SqlCommand("UPDATE SdReservations SET DateArrival=@DateArrival, DateDeparture=@DateDeparture WHERE Row_ReservationID=@Row_ReservationID", lConn);
                lConn.Open();
                lCmd.Parameters.Add("@DateArrival", System.Data.SqlDbType.DateTime).Value = pArrive;
                lCmd.Parameters.Add("@DateDeparture", System.Data.SqlDbType.DateTime).Value = pDepart;
                lCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = pRow_ResID;
                lCmd.ExecuteNonQuery();
                lConn.Close();
                updateAvail(pRow_ResID);
                SetLastSaved(pRow_ResID);
                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Overwrites only the Remarks column of one reservation, then marks it saved. Returns
        /// false, with the error logged, if the update or SetLastSaved throws.
        /// </summary>
        public static bool ChangeRemarks(int pRow_ResID, string pRemarks)
        {
            try
            {
                SqlConnection lConn = SdlDB.newConnection();
                SqlCommand lCmd = new SqlCommand("UPDATE SdReservations SET Remarks=@Remarks WHERE Row_ReservationID=@Row_ReservationID", lConn);
                lConn.Open();
                lCmd.Parameters.Add("@Remarks", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pRemarks, true);
                lCmd.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = pRow_ResID;
                lCmd.ExecuteNonQuery();
                lConn.Close();
                SetLastSaved(pRow_ResID);
                return true;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Pushes a new booked-by and pay-by name onto every non-master member of a group.
        /// Optionally it also re-prices each member with a new rate name and recharges
        /// accommodation, or moves transactions between accounts. A non-positive group id or user
        /// id, or an empty booked-by name, returns false before any database work. After that, only
        /// an exception yields false; a member whose save fails is skipped silently and the method
        /// still returns true.
        /// </summary>
        public static bool ChangeGroupBookedByAndPayBy(int pCRS_GroupID, int pUserID, string pBookedBy, bool pBookedByIsGuest, bool pPayByIsGuest, 
            int pRateNameID, bool pIsLiteChannel, int pVenueID, int pChannelID, float pCommTax, float pAccomTax, 
            string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol,
            bool pChangeRate, bool pReverseComms, bool pAccomOnly)
        {
            if (pCRS_GroupID <= 0)
            {
                return false;
            }
            if (pUserID <= 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(pBookedBy))
            {
                return false;
            }
            try
            {
                SqlConnection lConn = SdlDB.newConnection();
                // The Row_ReservationID <> CRS_GroupReservationID condition leaves the master
                // room's names untouched. PayByName is "<Guest>" when the guest pays, otherwise
                // the booked-by name, which is the value AccountPays tests for.
                SqlCommand lCmd = new SqlCommand("UPDATE SdReservations SET BookedByName=@BookedByName, PayByName=@PayByName WHERE CRS_GroupReservationID=@CRS_GroupReservationID AND Row_ReservationID <> CRS_GroupReservationID", lConn);
                lConn.Open();
                lCmd.Parameters.Add("@BookedByName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pBookedBy, true);
                lCmd.Parameters.Add("@PayByName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pPayByIsGuest ? "<Guest>" : pBookedBy, true);
                lCmd.Parameters.Add("@CRS_GroupReservationID", System.Data.SqlDbType.Int).Value = pCRS_GroupID;
                // When no non-master row matches, for example a group holding only its master
                // room, lSuccess is false. No rates or transactions are touched, yet the method
                // still returns true.
                bool lSuccess = lCmd.ExecuteNonQuery() > 0;
                lConn.Close();

                if (lSuccess)
                {
                    // LoadGroup returns the master room as well, so the loop below repeats the
                    // master-room exclusion used in the SQL.
                    SdlReservation[] lGroupDetails = SdlReservation.LoadGroup(pCRS_GroupID);
                    BrameviaRate lRates;
                    string lReason;

                    foreach (SdlReservation lItem in lGroupDetails)
                    {
                        if (lItem.Row_ReservationID != pCRS_GroupID)//just to make sure we don't change the master room here
                        {
                            if (pChangeRate)
                            {
                                // Rates are loaded for the member's arrival month and year, and
                                // every price array is indexed by arrival day minus one. An
                                // arrival on 15 March therefore reads element 14 of the March
                                // arrays, and later nights of the stay do not affect the chosen
                                // price.
                                lRates = new BrameviaRate(pVenueID, pChannelID, lItem.DateArrival.Month, lItem.DateArrival.Year, pRateNameID);
                                if (lRates.mRateVals != null && lRates.mRateVals.Length > 0)
                                {
                                    foreach (BrameviaRate.RateValues lRateVal in lRates.mRateVals)
                                    {
                                        // Only the first rate entry whose product type matches the
                                        // member's is used; the break after charging stops the
                                        // search. If nothing matches, the member keeps its old
                                        // prices and rate name and is not recharged.
                                        if (lRateVal.mProductTypeID == lItem.ProductTypeID)
                                        {
                                            switch (lRateVal.mRateType)
                                            {
                                                // Per-person rates give single, sharing and
                                                // extra-adult the same adult price. The unit price
                                                // is zeroed so only per-person prices apply.
                                                case (int)SdlEnums.RateType.PerPerson:
                                                    lItem.PricePerDaySingle = lItem.PricePerDaySharing = lItem.PricePerDayExtraAdult = lRateVal.mAdultpp[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild1 = lRateVal.mChild1pp[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild2 = lRateVal.mChild2pp[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild3 = lRateVal.mChild3pp[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayUnit = decimal.Zero;
                                                    break;
                                                // Per-unit rates zero every per-person price and
                                                // carry the whole charge in PricePerDayUnit.
                                                case (int)SdlEnums.RateType.PerUnit:
                                                    lItem.PricePerDaySingle = lItem.PricePerDaySharing = lItem.PricePerDayExtraAdult = lItem.PricePerDayChild1 = lItem.PricePerDayChild2 = lItem.PricePerDayChild3 = decimal.Zero;
                                                    lItem.PricePerDayUnit = lRateVal.mUnit[lItem.DateArrival.Day - 1];
                                                    break;
                                                // Per-room-occupancy rates fill each occupancy level
                                                // separately, from single up to nine-plus adults and
                                                // the three child bands, and zero the unit price.
                                                case (int)SdlEnums.RateType.PerRoomOccupa:
                                                    lItem.PricePerDaySingle = lRateVal.mSingle[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDaySharing = lRateVal.mSharing[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayExtraAdult = lRateVal.mExtraAdult[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult4 = lRateVal.mAdult4[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult5 = lRateVal.mAdult5[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult6 = lRateVal.mAdult6[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult7 = lRateVal.mAdult7[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult8 = lRateVal.mAdult8[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayAdult9p = lRateVal.mAdult9p[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild1 = lRateVal.mChild1[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild2 = lRateVal.mChild2[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayChild3 = lRateVal.mChild3[lItem.DateArrival.Day - 1];
                                                    lItem.PricePerDayUnit = decimal.Zero;
                                                    break;
                                            }
                                            // A rate type outside the three cases leaves the
                                            // prices as they were, but the new rate name is still
                                            // assigned and saved.
                                            lItem.RateNameID = pRateNameID;
                                            // Accommodation is recharged only after the repriced
                                            // member saves. The pay-by flag is passed inverted,
                                            // meaning true when an account pays, and the reason
                                            // text returned in lReason is not used.
                                            if (lItem.save())
                                            {
                                                SdlTransaction.ChargeAccommodation(lItem, pBookedByIsGuest, !pPayByIsGuest, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, out lReason, "","","");
                                            }
                                            break;
                                        }
                                    }
                                }
                            }

                            // Transactions are moved for every member unless both a rate change
                            // and accommodation-only were requested. Booked-by is passed inverted
                            // here, meaning true when the booker is not the guest.
                            if (!pChangeRate || !pAccomOnly)
                            {
                                SdlTransaction.TransferAllTransactions(lItem.Row_ReservationID, pUserID, !pBookedByIsGuest, pAccomOnly, pIsLiteChannel, pCommTax, pReverseComms);
                            }
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Collects the active reservations of a group within res's venue and loads each one into
        /// its own SdlReservation. The group id is passed separately, so callers choose between
        /// CRS_GroupID and GroupFolio. The returned array holds only reservations whose load
        /// succeeded, while groupFolios lists every id found. The two can therefore differ in
        /// length. With no matches, groupFolios stays null and an empty array is returned, not
        /// null.
        /// </summary>
        public SdlReservation[] getGroupInfo(int groupResID, ref SdlReservation res, out int[] groupFolios)
        {
            SqlCommand cmd;
            SqlDataReader datareader;
            List<SdlReservation> lGroupFolios = new List<SdlReservation>();
            List<int> lGroupFolioIds = new List<int>();

            SqlConnection lConn = SdlDB.newConnection();

            groupFolios = null;
            SdlReservation lres;

            try
            {
                // The active filter is built into the SQL text through SdlDB.SQLBoolean, while the
                // group id and venue go in as parameters.
                cmd = new SqlCommand("SELECT Row_ReservationID FROM SdReservations (NOLOCK) WHERE CRS_GroupReservationID=@CRS_GroupReservationID" + 
                    " AND VenueID=@VenueID AND IsActive=" + SdlDB.SQLBoolean(true), lConn);
                cmd.Parameters.Add("@CRS_GroupReservationID", System.Data.SqlDbType.Int).Value = groupResID;
                cmd.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = res.VenueID;
                lConn.Open();
                datareader = cmd.ExecuteReader();
                int lResID;
                while (datareader.Read())
                {
                    lResID = SdlDB.SQLGetId(datareader, 0);
                    // Ids that SQLGetId reports as zero or negative are dropped before any load is
                    // tried.
                    if (lResID > 0)
                    {
                        lGroupFolioIds.Add(lResID);
                    }
                }
                datareader.Close();
                cmd.Connection.Close();

                if (lGroupFolioIds.Count > 0)
                {
                    foreach (int lGroupFolio in lGroupFolioIds)
                    {
                        lres = new SdlReservation();
                        if (lres.load(lGroupFolio))
                        {
                            lGroupFolios.Add(lres);
                        }
                    }

                    groupFolios = lGroupFolioIds.ToArray();
                }
            }
            catch (Exception ex)
            {
                // A failure in either the query or any load is logged under this instance's venue
                // and rethrown wrapped.
                lConn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not load group details", ex);
            }

            return lGroupFolios.ToArray();
        }

        /// <summary>
        /// Returns a StatusChangeAllowed value as an int and may set pMessage for the user. None
        /// means nothing was saved. ActiveOut before any save means the caller is being asked
        /// whether to use Active Out instead. Allowed or GroupActiveOut means the status was saved,
        /// and for a group the member results are returned in groupReserStatusses. Statuses other
        /// than InHouse and CheckedOut skip the checks and return Allowed when the save succeeds.
        /// </summary>
        public static int ChangeReservationStatus(ref SdlReservation pRes, int pChangeToStatus, bool pEntireGroup, out string pMessage, out List<SdlReservation.GroupReserStatus> groupReserStatusses)
        {
            groupReserStatusses = null;
            List<int> lActiveOutFolios = null;
            pMessage = "";
            int lRetStatus = (int)StatusChangeAllowed.Allowed;

            // A negative target status or an unsaved reservation (id zero or below) is refused at
            // once with None and an empty message.
            if (pChangeToStatus < 0)
            {
                return (int)StatusChangeAllowed.None;
            }

            if (pRes.Row_ReservationID <= 0)
            {
                return (int)StatusChangeAllowed.None;
            }

            int lOrigStatusID = pRes.ReservationStatusID;
            SdlReservation[] lGroup = null;
            Cursor lCurs = Cursor.Current;
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // The group is loaded before any checks, using CRS_GroupID and this reservation's
            // venue, so every later step works on these in-memory copies.
            if (pEntireGroup)
            {
                int[] lGroupFolios;
                lGroup = pRes.getGroupInfo(pRes.CRS_GroupID, ref pRes, out lGroupFolios);
            }

            if (pChangeToStatus == (int)SdlEnums.ReservationStatus.InHouse)
            {
                // Any count above zero for the room's product blocks the move to In House, and
                // nothing is saved.
                if (SdlVenue.CountReservationStatusOnProduct(pRes.ProductID, (int)SdlEnums.ReservationStatus.InHouse, pRes.ReservationID, pRes.VenueID) > 0)
                {
                    pMessage = "System does not allow you to have two InHouse reservations in the same room !";
                    return (int)StatusChangeAllowed.None;
                }
            }
            else if (pChangeToStatus == (int)SdlEnums.ReservationStatus.CheckedOut)
            {
                // These checks use only this reservation's own BalanceTotal, even when the whole
                // group is being checked out. Any non-zero balance, whether owed or in credit,
                // returns ActiveOut with a question and saves nothing.
                if (pRes.BalanceTotal > decimal.Zero)
                {
                    pMessage = "You are not permitted to check-out a guest where a balance is outstanding !\nChange Status to Active Out ?";
                    return (int)StatusChangeAllowed.ActiveOut;
                }

                if (pRes.BalanceTotal < decimal.Zero)
                {
                    pMessage = "You are not permitted to check out a guest where a credit balance exists !\nChange Status to Active Out ?";
                    return (int)StatusChangeAllowed.ActiveOut;
                }


                // For a group, allowCheckOut receives the group id and reports folios that must
                // stay Active Out. ActiveOut turns this change into Active Out, and None aborts.
                // GroupActiveOut and Allowed continue with CheckedOut on this reservation, and the
                // folio list then drives changeGroupStatus.
                lRetStatus = (int)allowCheckOut(pEntireGroup ? pRes.CRS_GroupID : pRes.Row_ReservationID, pEntireGroup, ref pMessage, out lActiveOutFolios);
                if (lRetStatus == (int)StatusChangeAllowed.ActiveOut)
                {
                    pChangeToStatus = (int)SdlEnums.ReservationStatus.ActiveOut;
                }
                else if (lRetStatus == (int)StatusChangeAllowed.None)
                {
                    return (int)StatusChangeAllowed.None;
                }
            }
            // The new status is set before saving and put back to the original value below if the
            // save fails, so the object in the caller's ref stays consistent with the database.
            pRes.ReservationStatusID = pChangeToStatus;

            if (pRes.save())
            {
                if (pEntireGroup)
                {
                    if (lGroup != null)
                    {
                        bool lSuccess = true;
                        // changeGroupStatus returns an empty string on full success, so pMessage
                        // is replaced only when some member could not be changed.
                        string lMsg = changeGroupStatus(pChangeToStatus, ref lGroup, out lSuccess, lActiveOutFolios, out groupReserStatusses);
                        if (!lSuccess)
                        {
                            pMessage = lMsg;
                        }
                    }
                }
            }
            else
            {
                pRes.ReservationStatusID = lOrigStatusID;
                return (int)StatusChangeAllowed.None;
            }
            Cursor.Current = lCurs;

            return lRetStatus;
        }

        /// <summary>
        /// Sets this reservation to Active Out and, if asked, applies Active Out to its group. The
        /// group is found through GroupFolio, not CRS_GroupID as in ChangeReservationStatus. lResID
        /// holds the previous status id, and it is restored only when the save fails. With
        /// pEntireGroup, the result is whether every member changed, and pMessage lists those that
        /// did not.
        /// </summary>
        public static bool MakeActiveOut(ref SdlReservation pRes, bool pEntireGroup, out string pMessage)
        {
            pMessage = "";
            int lResID = pRes.ReservationStatusID;
            pRes.ReservationStatusID = (int)SdlEnums.ReservationStatus.ActiveOut;

            if (pRes.save())
            {
                if (pEntireGroup)
                {
                    int[] lGroupFolios;
                    SdlReservation[] lGroup = pRes.getGroupInfo(pRes.GroupFolio, ref pRes, out lGroupFolios);
                    if (lGroup != null)
                    {
                        bool lSuccess = true;
                        List<SdlReservation.GroupReserStatus> temp;
                        // Active Out is applied to every loaded member without conditions, so no
                        // folio list is needed. The per-member status records are not used here.
                        pMessage = changeGroupStatus((int)SdlEnums.ReservationStatus.ActiveOut, ref lGroup, out lSuccess, null, out temp);
                        return lSuccess;
                    }
                }
                else
                {
                    return true;
                }
            }
            pRes.ReservationStatusID = lResID;
            return false;
        }

        /// <summary>
        /// Applies one status to every loaded group member and returns a message listing the folios
        /// that could not be changed, or "" when success stays true. Each changed member is added
        /// to pGroupReservationStatusses. That list is null when the group is null or empty.
        /// Statuses other than the five handled below change nothing, leave the list empty and
        /// report success.
        /// </summary>
        private static string changeGroupStatus(int statusID, ref SdlReservation[] groupList, out bool success, List<int> pActiveOutFolios, out List<SdlReservation.GroupReserStatus> pGroupReservationStatusses)
        {
            if (groupList != null && groupList.Length > 0)
            {
                pGroupReservationStatusses = new List<GroupReserStatus>();
            }
            else
            {
                pGroupReservationStatusses = null;
            }

            GroupReserStatus grs;

            string lStr = "Could not change the status of the following reservations: \n\n";
            success = true;
            if (null != groupList)
            {
                switch (statusID)
                {
                    // Confirmed, Provisional and Active Out are applied to every member without
                    // checks. Each save result is ignored, so a failed save still appears in the
                    // returned statuses.
                    case (int)SdlEnums.ReservationStatus.Confirmed:
                    case (int)SdlEnums.ReservationStatus.Provisional:
                    case (int)SdlEnums.ReservationStatus.ActiveOut:
                        foreach (SdlReservation lItem in groupList)
                        {
                            lItem.ReservationStatusID = statusID;
                            lItem.save();

                            grs = new GroupReserStatus();
                            grs.Folio = lItem.Row_ReservationID;
                            grs.IsActive = lItem.IsActive;
                            grs.ReservationStatusID = lItem.ReservationStatusID;
                            pGroupReservationStatusses.Add(grs);
                        }
                        break;
                    case (int)SdlEnums.ReservationStatus.InHouse:
                        foreach (SdlReservation lItem in groupList)
                        {
                            // A member whose room already has an In House reservation is skipped,
                            // listed in the message and left out of the returned statuses.
                            if (SdlVenue.CountReservationStatusOnProduct(lItem.ProductID, (int)SdlEnums.ReservationStatus.InHouse, lItem.ReservationID, lItem.VenueID) <= 0)
                            {
                                lItem.ReservationStatusID = statusID;
                                lItem.save();
                            }
                            else
                            {
                                if (success)
                                {
                                    success = false;
                                }
                                lStr = lStr + "Folio :" + lItem.Row_ReservationID + "\n";
                                continue;
                            }
                            grs = new GroupReserStatus();
                            grs.Folio = lItem.Row_ReservationID;
                            grs.IsActive = lItem.IsActive;
                            grs.ReservationStatusID = lItem.ReservationStatusID;
                            pGroupReservationStatusses.Add(grs);
                        }
                        break;
                    case (int)SdlEnums.ReservationStatus.CheckedOut:
                        foreach (SdlReservation lItem in groupList)
                        {
                            // Members already checked out are skipped silently: no message, no
                            // status record, no save.
                            if (lItem.ReservationStatusID != statusID)
                            {
                                // Only the date part is compared. A departure of tomorrow fails
                                // and is listed, while a departure of today, or one already past,
                                // is allowed.
                                if (lItem.DateDeparture.Date > System.DateTime.Now.Date)
                                {
                                    if (success)
                                    {
                                        success = false;
                                    }
                                    lStr = lStr + "Folio :" + lItem.Row_ReservationID + "\n";
                                }
                                else
                                {
                                    // When allowCheckOut reported folios with open balances or
                                    // uninvoiced items, those members become Active Out and the
                                    // rest become Checked Out. Either way the member is recorded
                                    // before it is saved.
                                    if (pActiveOutFolios != null && pActiveOutFolios.Count > 0)
                                    {
                                        lItem.ReservationStatusID = statusID;
                                        foreach (int lFolio in pActiveOutFolios)
                                        {
                                            if (lFolio == lItem.Row_ReservationID)
                                            {
                                                lItem.ReservationStatusID = (int)SdlEnums.ReservationStatus.ActiveOut;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lItem.ReservationStatusID = statusID;
                                    }
                                    grs = new GroupReserStatus();
                                    grs.Folio = lItem.Row_ReservationID;
                                    grs.IsActive = lItem.IsActive;
                                    grs.ReservationStatusID = lItem.ReservationStatusID;
                                    pGroupReservationStatusses.Add(grs);
                                    lItem.save();
                                }
                            }
                        }
                        break;
                }
            }
            if (success)
            {
                lStr = "";
            }

            return lStr;
        }


        /// <summary>
        /// Builds a correlated subquery over the non-cancelled transactions of the reservation
        /// aliased R. It therefore only works inside a query whose outer table is aliased R.
        /// Callers append further AND conditions before closing the parenthesis around the result.
        /// </summary>
        private static string getStr(string pFieldName)
        {
            return @"SELECT " + pFieldName + @" FROM SdTransactions T (NOLOCK) WHERE T.Row_ReservationID = R.Row_ReservationID AND T.Cancel_TransactionID IS NULL";
        }

        /// <summary>
        /// Decides whether a reservation, or with pEntireGroup a whole group, may be checked out.
        /// It reads the guest account and the booked-by account of each reservation. For a single
        /// reservation it returns ActiveOut with a message naming the affected accounts, or
        /// Allowed. For a group it fills pActiveOutFolios and returns GroupActiveOut or Allowed.
        /// With no matching rows it returns None.
        /// </summary>
        private static StatusChangeAllowed allowCheckOut(int pResID, bool pEntireGroup, ref String pMsg, out List<int> pActiveOutFolios)
        {
            StatusChangeAllowed lRetStatus = StatusChangeAllowed.None;
            string lSQL;
            SqlConnection lConn;
            SqlDataReader lDataReader;
            BillingAccountDetails lBA;
            ArrayList lArray = new ArrayList();
            string lStr = "", lNotAllInvoiced = "", lBalPos = "";
            int lResID = -1, lPrevResID = -1;

            pActiveOutFolios = new List<int>();

            lConn = SdlDB.newConnection();

            try
            {
                // Columns read below, by position: 0 is the contact name and 1 the booked-by name.
                // 2 and 3 are the sums of guest-side (OnAccount false) and booked-by (OnAccount
                // true) transactions. 4 and 5 count those sides' charges that are on no
                // non-cancelled invoice. 6 is the reservation id. The counts include rows with a
                // product, an expense type or no payment type, so plain payments are not required
                // to be invoiced.
                lSQL = "SELECT (SELECT ISNULL(tmp.FirstName, '') + ' ' + ISNULL(tmp.LastName, '') FROM SdContacts AS tmp (NOLOCK) WHERE tmp.Row_ContactID=R.CRSContactID) AS ContactName,BookedByName," +
                    "((ISNULL((" + getStr("SUM(T.Amount)") + " AND T.OnAccount=" + SdlDB.SQLBoolean(false) + @"),0)))," +
                    "((ISNULL((" + getStr("SUM(T.Amount)") + " AND T.OnAccount=" + SdlDB.SQLBoolean(true) + @"),0))) AS BookedByAmount," +
                    "(" + getStr("COUNT(*)") + " AND ((T.ProductID IS NOT NULL AND T.ProductID > 0) OR ExpenseTypeID IS NOT NULL OR PaymentTypeID IS NULL) AND T.OnAccount=" + SdlDB.SQLBoolean(false) +
                    @" AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))) AS ContactIsInvoiced," +
                    "(" + getStr("COUNT(*)") + " AND ((T.ProductID IS NOT NULL AND T.ProductID > 0) OR ExpenseTypeID IS NOT NULL OR PaymentTypeID IS NULL) AND T.OnAccount=" + SdlDB.SQLBoolean(true) +
                    @" AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))) AS BookedByIsInvoiced" +
                    ",R.Row_ReservationID FROM SdReservations R (NOLOCK)  WHERE ";
                // In group mode the reservation itself matches either as a member of group @ResID
                // or through its own id. This picks up the master room together with all its
                // active members.
                if (pEntireGroup)
                {
                    lSQL += " R.Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations (NOLOCK) WHERE ((CRS_GroupReservationID IS NOT NULL AND CRS_GroupReservationID=@ResID) OR Row_ReservationID=@ResID) AND IsActive="
                        + SdlDB.SQLBoolean(true) + ")";
                }
                else
                {
                    lSQL += " R.Row_ReservationID=@ResID";
                }

                lConn.Open();
                SqlCommand lCommand = new SqlCommand(lSQL, lConn);
                lCommand.Parameters.Add("@ResID", System.Data.SqlDbType.Int).Value = pResID;
                // A timeout of zero lets this query run without a time limit.
                lCommand.CommandTimeout = 0;
                lDataReader = lCommand.ExecuteReader();
                while (lDataReader.Read())
                {
                    // Every row adds a guest-side account. A booked-by account is added as well
                    // when the reservation id changes, the booked-by name is not blank, and an
                    // equal entry is not already present according to BillingAccountDetails'
                    // equality.
                    lResID = SdlDB.SQLGetId(lDataReader, 6);
                    lBA = new BillingAccountDetails();
                    lBA.Name = SdlDB.SQLGetString(lDataReader, 0);
                    lBA.Balance = SdlDB.SQLGetDecimal(lDataReader, 2);
                    // An account counts as fully invoiced when its uninvoiced-charge count is zero
                    // or below. For example, two uninvoiced charges give 2, so IsAllInvoiced is
                    // false.
                    lBA.IsAllInvoiced = SdlDB.SQLGetId(lDataReader, 4) <= 0;
                    lBA.Row_ReservationID = lResID;
                    lArray.Add(lBA);
                    if (lPrevResID != lResID)
                    {
                        lPrevResID = lResID;
                        lBA = new BillingAccountDetails();
                        lBA.Row_ReservationID = lPrevResID;
                        lBA.Name = SdlDB.SQLGetString(lDataReader, 1).Trim();
                        lBA.Balance = SdlDB.SQLGetDecimal(lDataReader, 3);
                        lBA.IsAllInvoiced = SdlDB.SQLGetId(lDataReader, 5) <= 0;
                        if (lBA.Name != "" && !lArray.Contains(lBA))
                        {
                            lArray.Add(lBA);
                        }
                    }
                }

                lDataReader.Close();
                lConn.Close();

                if (lArray.Count > 0)
                {
                    // For one reservation the first non-empty category decides the message:
                    // balances below zero first, then above zero, then uninvoiced charges. An
                    // account with a zero balance and no uninvoiced charges adds nothing, and if
                    // every account is like that the result is Allowed.
                    if (!pEntireGroup)
                    {
                        foreach (BillingAccountDetails lItem in lArray)
                        {
                            if (lItem.Balance < decimal.Zero)
                            {
                                lStr += lItem.Name + "\n";
                            }
                            if (!lItem.IsAllInvoiced)
                            {
                                lNotAllInvoiced += lItem.Name + "\n";
                            }
                            if (lItem.Balance > decimal.Zero)
                            {
                                lBalPos += lItem.Name + "\n";
                            }
                        }

                        if (!lStr.Equals(""))
                        {
                            pMsg += "The following accounts have an amount outstanding:\n\n";
                            pMsg += lStr;
                            pMsg += "\nChange Status to Active Out ?";
                            lRetStatus = StatusChangeAllowed.ActiveOut;
                        }
                        else if (!lBalPos.Equals(""))
                        {
                            pMsg += "The following accounts have a credit amount outstanding:\n\n";
                            pMsg += lBalPos;
                            pMsg += "\nChange Status to Active Out ?";
                            lRetStatus = StatusChangeAllowed.ActiveOut;
                        }
                        else if (!lNotAllInvoiced.Equals(""))
                        {
                            pMsg += "The following accounts have transactions that are not on an invoice:\n\n";
                            pMsg += lNotAllInvoiced;
                            pMsg += "\nChange Status to Active Out ?";
                            lRetStatus = StatusChangeAllowed.ActiveOut;
                        }
                        else
                        {
                            lRetStatus = StatusChangeAllowed.Allowed;
                        }
                    }
                    else
                    {
                        // For a group no message is built. Each folio with any account that has a
                        // non-zero balance or uninvoiced charges is added once to
                        // pActiveOutFolios. For example, a booked-by balance of 50 on folio 12
                        // marks folio 12 even if its guest side is clear.
                        foreach (BillingAccountDetails lItem in lArray)
                        {
                            if (lItem.Balance != decimal.Zero || !lItem.IsAllInvoiced)
                            {
                                if (!pActiveOutFolios.Contains(lItem.Row_ReservationID))
                                {
                                    pActiveOutFolios.Add(lItem.Row_ReservationID);
                                }
                            }
                        }
                        if (pActiveOutFolios.Count > 0)
                        {
                            lRetStatus = StatusChangeAllowed.GroupActiveOut;
                        }
                        else
                        {
                            lRetStatus = StatusChangeAllowed.Allowed;
                        }
                    }
                }
                else
                {
                    // This assignment replaces any text the caller put in pMsg instead of
                    // appending to it.
                    pMsg = "No billing accounts were found for this reservation";
                    lRetStatus = StatusChangeAllowed.None;
                }
            }
            catch (System.Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not retrieve billing account details", ex);
            }

            return lRetStatus;
        }

        /// <summary>
        /// Checks only this reservation's own invoices and transactions, without looking at other
        /// group members.
        /// </summary>
        public static bool AllowCancel(int pRow_ResID)
        {
            return AllowCancel(pRow_ResID, false);
        }

        /// <summary>
        /// Returns true, meaning cancellation is allowed, when nothing relevant is on a
        /// non-cancelled invoice. If no row is read at all, lIsInvoiced stays false and the cancel
        /// is allowed. A query failure is logged and rethrown.
        /// </summary>
        public static bool AllowCancel(int pRow_ResID, bool pEntireGroup)
        {
            bool lIsInvoiced = false;
            SqlConnection lConn = SdlDB.newConnection();

            try
            {
                // The nested CASE yields 1 as soon as one test finds something. The first test is
                // a live invoice raised on the reservation itself. The second is any non-cancelled
                // transaction of it, by current or original reservation, that sits on a live
                // invoice. In group mode a third test covers transactions of active group members.
                string lSQL = "DECLARE @invoiced AS bit; SET @invoiced = ( SELECT CASE WHEN ((ISNULL((SELECT TOP 1 I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.Row_ReservationID = @ResID AND I.Cancel_UserID IS NULL), -1)) > 0 ) THEN 1 ELSE CASE WHEN ((ISNULL((SELECT TOP 1 T.TransactionID FROM SdTransactions AS T (NOLOCK) WHERE T.Cancel_TransactionID IS NULL AND (T.Row_ReservationID = @ResID OR T.Original_Row_ReservationID = @ResID) AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))), -1)) > 0 ) THEN 1 ELSE" ;
                // The closing text must balance the CASE nesting: three ENDs with the group test
                // added, two without it.
                if (pEntireGroup)
                {
                    lSQL += " CASE WHEN ((ISNULL((SELECT TOP 1 T.TransactionID FROM SdTransactions AS T (NOLOCK) WHERE T.Cancel_TransactionID IS NULL AND (T.Row_ReservationID IN (SELECT res.Row_ReservationID FROM SdReservations AS res (NOLOCK) WHERE res.IsActive = " + SdlDB.SQLBoolean(true) + " AND res.CRS_GroupReservationID = @ResID)) AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))), -1)) > 0 ) THEN 1 ELSE 0 END END END ) SELECT @invoiced";
                }
                else
                {
                    lSQL += " 0 END END ) SELECT @invoiced";
                }
                lConn.Open();
                SqlCommand lCmd = new SqlCommand(lSQL, lConn);
                lCmd.Parameters.Add("@ResID", System.Data.SqlDbType.Int).Value = pRow_ResID;
                SqlDataReader lDataReader = lCmd.ExecuteReader();
                if (lDataReader.Read())
                {
                    lIsInvoiced = lDataReader.GetBoolean(0);
                }
                lDataReader.Close();
                lConn.Close();
            }
            catch (System.Exception ex)
            {
                lConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not get invoice details", ex);
            }

            return !lIsInvoiced;
        }

        /// <summary>
        /// Reports whether any accommodation-type transaction of a group is on a non-cancelled
        /// invoice. Accommodation-type here means accommodation rows, ad hoc charges, or
        /// non-accommodation rows carrying a rate name; a NULL RateNameID counts as -1, meaning no
        /// rate. With pMasterRoomOnly it looks at the master room, as current or original
        /// reservation. Otherwise it looks at every reservation whose CRS_GroupReservationID is the
        /// group id. The group id is built into the filter text rather than passed as a parameter.
        /// </summary>
        public static bool AccommInvoiced(int pCRS_GroupID, bool pMasterRoomOnly)
        {
            string lStr = " WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + (int)SdlEnums.ExpenseType.AdhocCharge + @" OR (IsAccommodation="
                + SdlDB.SQLBoolean(false) + @" AND (ISNULL(RateNameID, -1) > 0)))";
            if (pMasterRoomOnly)
            {
                lStr += " AND (T.Row_ReservationID = " + pCRS_GroupID + " OR T.Original_Row_ReservationID = " + pCRS_GroupID + ")";
            }
            else
            {
                lStr += " AND (T.Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations (NOLOCK) WHERE SdReservations.CRS_GroupReservationID="
                    + pCRS_GroupID + ") OR T.Original_Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations (NOLOCK) WHERE SdReservations.CRS_GroupReservationID="
                    + pCRS_GroupID + "))";
            }
            lStr += " AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X (NOLOCK) WHERE X.VenueID = T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I (NOLOCK) WHERE I.Cancel_UserID IS NULL and I.VenueID = T.VenueID))";


            // countRows receives the alias T together with the table name, so the T. prefixes in
            // the filter resolve. Any count above zero means something is invoiced.
            return SdlDB.countRows("SdTransactions AS T", lStr, SdlDB.newConnection()) > 0;
        }
    }
}
