/*
 * Reads and writes the rows that hang off a reservation in SQL Server: linked contacts in
 * SxReservationContacts, per-day rates in SdReservationRates, group links, undownloadable records,
 * and lookups of Row_ReservationID by several keys. Instance methods work from the reservation's
 * own fields (mRow_ReservationID, mVenueID, mContacts, mRateDetails, mExtraProducts), while the
 * static methods take venue, channel and keys as arguments. The in-memory contact and extra
 * product arrays are never grown in place: each add or remove builds a new array and assigns it
 * back. The save methods delete the stored child rows first and then insert them again from
 * memory. Every failure is logged through SdlDB.WriteLog; some methods then return quietly or
 * return false, and the others rethrow a wrapped exception.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace LANREVO
{
    public partial class SdlReservation
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Writes one SdUndownloadables row that pairs the given hotel and room codes with this
        /// reservation's venue, stay dates, web reservation number and product type; ActionDate is
        /// the local time of the call. A failure is logged and not rethrown, so the caller cannot
        /// tell whether the row was written.
        /// </summary>
        public void AddToUndownloadables(string pHotelCode, string pIn1RoomCode)
        {
            SqlConnection con = SdlDB.newConnection();
            try
            {
                string commandStr = String.Format("INSERT INTO SdUndownloadables (VenueID,HotelCode,ActionDate,DateArrival,DateDeparture,WebResNumber,RoomCode,ProductTypeID,GuestName ) VALUES (@VenueID,@HotelCode,@ActionDate,@DateArrival,@DateDeparture,@WebResNumber,@RoomCode,@ProductTypeID,@GuestName)");

                                con.Open();

                SqlCommand com = new SqlCommand(commandStr, con);

                com.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                com.Parameters.Add("@HotelCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pHotelCode, true);
                com.Parameters.Add("@ActionDate", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                // Only the date part of arrival and departure is stored, so a 14:00 arrival is
                // saved at midnight of the same day.
                com.Parameters.Add("@DateArrival", System.Data.SqlDbType.DateTime).Value = mDateArrival.Date;
                com.Parameters.Add("@DateDeparture", System.Data.SqlDbType.DateTime).Value = mDateDeparture.Date;
                com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mWebResNumber, true);
                com.Parameters.Add("@RoomCode", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(pIn1RoomCode, true);
                com.Parameters.Add("@ProductTypeID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                // The guest name comes from the first contact only; with a null or empty contact
                // array the literal "None" is stored instead.
                com.Parameters.Add("@GuestName", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mContacts == null || mContacts.Length == 0 ? "None" : mContacts[0].getDisplayName(), true);
                com.ExecuteNonQuery();

                con.Close();

            }
            catch (Exception exc)
            {
                // The connection is closed before logging, and the exception ends here without
                // being rethrown.
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
            }
        }


        /// <summary>
        /// Runs only for a reservation that has a group folio (mGroupFolio &gt; 0) but no CRS group
        /// id yet. The subquery uses TOP (1) with no ORDER BY, so it takes whichever row of the
        /// same venue and folio the server returns first, and that row can be this reservation
        /// itself. For example, with rows 10 and 11 in folio 500, row 11 may get 10 or 11. Only the
        /// database row changes; mCRS_GroupID in memory keeps its old value. Errors are logged and
        /// not rethrown.
        /// </summary>
        private void updateGroupID()
        {
            if (mGroupFolio > 0 && mCRS_GroupID <= 0)
            {
                try
                {
                    SqlConnection con = SdlDB.newConnection();
                    // This update sets the groupid(row_reservationID of the group-leader) of the current reservation
                    // only if it was left out
                    string commandStr = "UPDATE SdReservations " +
                        "SET CRS_GroupReservationID = " +
                        "(SELECT      TOP (1) Row_ReservationID " +
                        "FROM                SdReservations AS SdReservations_2 " +
                        "WHERE      (VenueID = SdReservations.VenueID) " +
                        "AND (GroupFolio = SdReservations.GroupFolio) " +
                        "AND (GroupFolio IS NOT NULL)) " +
                        "WHERE (Row_ReservationID=@Row_ReservationID)";

                    con.Open();

                    SqlCommand com = new SqlCommand(commandStr, con);

                    // mRow_ReservationID must already be set; an id that matches no row makes the
                    // update a silent no-op.
                    com.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = mRow_ReservationID;
                    com.ExecuteNonQuery();

                    con.Close();
                }
                catch (Exception exc)
                {
                    SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                }
            }
        }

        /// <summary>
        /// Sets ChannelID on every reservation of the venue whose CRS_GroupReservationID equals
        /// pCRSGroupID. It returns true only when at least one row changed. It returns false when
        /// any argument is zero or negative, when no row matched, or when the update threw, in
        /// which case the error is logged.
        /// </summary>
        public static bool UpdateGroupChannelID(int pChannelID, int pCRSGroupID, int pVenueID)
        {
            bool pOK = false;
            if (pChannelID > 0 && pCRSGroupID > 0 && pVenueID > 0)
            {
                try
                {
                    SqlConnection con = SdlDB.newConnection();
                    // The channel id goes through SdlDB.SQLSetIdStr, while the group id and venue
                    // id are placed in the SQL text as plain integers.
                    string commandStr = "UPDATE SdReservations SET ChannelID =" + SdlDB.SQLSetIdStr(pChannelID) +
                        " WHERE CRS_GroupReservationID=" + pCRSGroupID +
                        " AND VenueID=" + pVenueID;

                    con.Open();
                    SqlCommand com = new SqlCommand(commandStr, con);
                    // ExecuteNonQuery returns the number of rows affected, so zero matches gives
                    // false.
                    pOK = com.ExecuteNonQuery() > 0;
                    con.Close();

                    
                }
                catch (Exception exc)
                {
                    SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
                }
            }
            return pOK;
        }

        /// <summary>
        /// Returns one entry (contact id, reservation id, country code) for each contact link of a
        /// venue reservation that is due for upload. A reservation is due when it has never been
        /// uploaded and is active and not a no-show, when its upload date equals the SQL minimum
        /// date, or when it was uploaded before its last save. The reservation's product must also
        /// be a room of the same venue, its status must not be Deleted, and its ReservationID must
        /// not be null.
        /// </summary>
        public static List<ReservationContacts> loadReservationContacts(int pVenueID, List<int> pProductTypeIDs)
        {
            List<ReservationContacts> pContacts = new List<ReservationContacts>();

            try
            {
                // Nationality is the Alpha3Code of the SlCountries row whose Name equals the
                // contact's AddressCountry text; a name with no matching country yields NULL in
                // that column.
                string commandStr = "SELECT C.ContactID,X.Row_ReservationID,(SELECT Alpha3Code FROM SlCountries (NOLOCK) WHERE Name = C.AddressCountry) FROM SdContacts C (NOLOCK) " +
                                            " INNER JOIN SxReservationContacts X (NOLOCK) ON X.Row_ContactID = C.Row_ContactID WHERE X.Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations (NOLOCK) WHERE VenueID=" + pVenueID;

                // UploadedBookingCom < LastSaved selects reservations that were changed after
                // their last upload.
                commandStr += " AND ((UploadedBookingCom IS NULL AND IsActive=" + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + ") " +
                                       "OR UploadedBookingCom=@UploadedBookingCom OR UploadedBookingCom < LastSaved)";

                commandStr += " AND ProductID IN (SELECT SdRooms.ProductID FROM SdRooms (NOLOCK) WHERE SdRooms.VenueID=" + pVenueID;
                // With a null or empty list there is no product type filter; for [1, 3] the text
                // becomes " AND ProductTypeID IN ( 1 , 3 )".
                if (pProductTypeIDs != null && pProductTypeIDs.Count > 0)
                {
                    commandStr += " AND ProductTypeID IN ( ";
                    for (int i = 0; i < pProductTypeIDs.Count; i++)
                    {
                        if (i > 0) commandStr += " , ";
                        commandStr += pProductTypeIDs[i];
                    }
                    commandStr += " )";
                }
                // The leading ")" closes the SdRooms subquery, the status and ReservationID tests
                // apply to SdReservations, and the final ")" closes the outer IN.
                commandStr+=") AND ReservationStatusID <> " + (int)SdlReservationStatus.Deleted + " AND ReservationID IS NOT NULL)";
                using(SqlConnection con = SdlDB.newConnection())
                using(SqlCommand com = new SqlCommand(commandStr, con))
                {
                    // Rows whose UploadedBookingCom holds SqlDateTime.MinValue satisfy the "=
                    // @UploadedBookingCom" branch and are returned as due.
                    com.Parameters.Add("@UploadedBookingCom", System.Data.SqlDbType.DateTime).Value = System.Data.SqlTypes.SqlDateTime.MinValue;
                    con.Open();
                    using(SqlDataReader reader = com.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ReservationContacts rc;
                            rc = new ReservationContacts();
                            rc.ContactID = SdlDB.SQLGetId(reader, 0);
                            rc.Row_ReservationID = SdlDB.SQLGetId(reader, 1);
                            rc.Nationality = SdlDB.SQLGetString(reader, 2);
                            pContacts.Add(rc);
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                // The error is logged with venue -1 and rethrown wrapped, so a partly filled list
                // never reaches the caller.
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("Could not load contacts for reservations", exc);
            }
            return pContacts;
        }

        /// <summary>
        /// Reads the linked contact ids for mRow_ReservationID and closes the connection, then
        /// loads each SdlContact through its own load call. The array keeps the reader's row order.
        /// It is null, not empty, when no contacts are linked.
        /// </summary>
        private SdlContact[] loadReservationContacts()
        {
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            ArrayList contactList = new ArrayList();
            SdlContact[] contacts = null;
            try
            {
                string commandStr = "SELECT Row_ContactID FROM SxReservationContacts (NOLOCK) " +
                                            "WHERE Row_ReservationID=" + mRow_ReservationID;


                con.Open();

                SqlCommand com = new SqlCommand(commandStr, con);

                dr = com.ExecuteReader();

                while (dr.Read())
                {
                    // Only the ids are collected here, because every contact is loaded after this
                    // reader and connection are closed.
                    contactList.Add(SdlDB.SQLGetId(dr, 0));
                }

                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load contacts", exc);
            }
            if (contactList.Count > 0)
            {
                contacts = new SdlContact[contactList.Count];    
                for (int i = 0; i < contactList.Count; i++)
                {
                    contacts[i] = new SdlContact();
                    contacts[i].load((int)contactList[i]);
                }
            }
            return contacts;
        }

        /// <summary>
        /// Rewrites this reservation's contact links. It deletes every SxReservationContacts row
        /// for the reservation, then saves each contact and inserts a link for each one whose save
        /// returns true. When Contacts is null it returns before touching the database, so the
        /// stored links stay as they are. Errors are logged and rethrown wrapped.
        /// </summary>
        private void saveReservationContacts()
        {
            int CRSContactID = -1;

            SqlConnection con = SdlDB.newConnection();
            if (Contacts == null)
                return;
            try
            {
                con.Open();
                
                // The delete comes first so that contacts dropped from the list lose their links.
                // If a later step throws, the links deleted here are not restored by this method.
                SqlCommand com = new SqlCommand("DELETE FROM SxReservationContacts WHERE Row_ReservationID=" + mRow_ReservationID, con);
                com.ExecuteNonQuery();
                if (Contacts != null)
                {
                    for (int i = 0; i < Contacts.Length; i++)
                    {
                        if (Contacts[i].save())
                        {
                            // Only the contact at index 0 can supply the CRS contact. If that
                            // contact's save returns false, CRSContactID stays -1 and
                            // UpdateCRSContactID returns without doing anything.
                            if (i == 0)
                                CRSContactID = Contacts[i].Row_ContactID;
                            com = new SqlCommand("INSERT INTO SxReservationContacts (Row_ReservationID,Row_ContactID) " +
                                " VALUES (@Row_ReservationID,@Row_ContactID)", con);
                            com.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_ReservationID);
                            com.Parameters.Add("@Row_ContactID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(Contacts[i].Row_ContactID);
                            com.ExecuteNonQuery();
                        }
                    }

                    // A CRS contact is written only when none is set yet; an existing value is
                    // kept even if a different contact is now first.
                    if (mCRSContactID <= 0)
                        UpdateCRSContactID(CRSContactID);
                }                

                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save contacts", exc);
            }

            
        }

        /// <summary>
        /// Ignores ids of zero or below. mCRSContactID is set before the UPDATE runs, so if the
        /// database call throws, the field already holds the new id while the row keeps the old
        /// one. The error is logged and rethrown.
        /// </summary>
        public void UpdateCRSContactID(int pRowContactID)
        {
            if (pRowContactID <= 0)
                return;

            SqlConnection con = SdlDB.newConnection();
            try
            {
                mCRSContactID = pRowContactID;
                string commandStr = "UPDATE SdReservations SET CRSContactID = @CRSContactID " +
                    "WHERE Row_ReservationID = @Row_ReservationID";
                con.Open();
                SqlCommand com = new SqlCommand(commandStr, con);
                com.Parameters.Add("@CRSContactID", System.Data.SqlDbType.Int).Value = mCRSContactID;
                com.Parameters.Add("@Row_ReservationID", System.Data.SqlDbType.Int).Value = Row_ReservationID;
                com.ExecuteNonQuery();

                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update ContactID", exc);
            }
        }

        /// <summary>
        /// Returns an ArrayList of rateInfo values, one per SdReservationRates row of this
        /// reservation, or an empty list when there are none. A NULL date becomes DateTime.Now and
        /// a NULL amount becomes 0.
        /// </summary>
        private ArrayList loadReservationRates()
        {
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            // rateInfo is a value type, since it is used without new, so each Add stores a copy
            // and reusing ri for the next row leaves earlier entries unchanged.
            rateInfo ri;
            ArrayList rateList = new ArrayList();
            try
            {
                string commandStr = "SELECT EffectiveDate,Amount FROM SdReservationRates (NOLOCK) " +
                                            "WHERE Row_ReservationID=" + mRow_ReservationID;


                con.Open();

                SqlCommand com = new SqlCommand(commandStr, con);

                dr = com.ExecuteReader();

                while (dr.Read())
                {
                    // A NULL date gets the current time of day as well; saveReservationRates later
                    // keeps only its date part.
                    ri.EffectiveDate = (dr.IsDBNull(0) ? DateTime.Now : dr.GetDateTime(0));
                    ri.AmountAfterTax = (dr.IsDBNull(1) ? 0 : dr.GetDecimal(1));
                    rateList.Add(ri);
                }

                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load rate details", exc);
            }
            return rateList;
        }

        /// <summary>
        /// Does nothing when there are no rate details or when the reservation id or venue id is
        /// not positive, so an empty list leaves the stored rates untouched even on update. For an
        /// update (pIsInsert false) it deletes the stored rates first; for an insert it skips the
        /// delete. It then inserts one row per rateInfo. Errors are logged and rethrown wrapped.
        /// </summary>
        private void saveReservationRates(bool pIsInsert)
        {
            if (mRateDetails == null || mRateDetails.Count == 0 || mRow_ReservationID <= 0 || mVenueID <= 0)
                return;

            try
            {
                using (SqlConnection con = SdlDB.newConnection())
                {
                    con.Open();
                    if (!pIsInsert)
                    {
                        using (SqlCommand com = new SqlCommand("DELETE FROM SdReservationRates WHERE Row_ReservationID=" + mRow_ReservationID, con))
                        {
                            com.ExecuteNonQuery();
                        }
                    }
                    foreach (rateInfo ri in mRateDetails)
                    {
                        // The reservation id and venue id are written into the SQL text through
                        // SdlDB.SQLSetIdParm, while the date and amount are sent as parameters.
                        using (SqlCommand com = new SqlCommand("INSERT INTO SdReservationRates ( Row_ReservationID,VenueID,EffectiveDate,Amount ) " +
                            " VALUES ( " + SdlDB.SQLSetIdParm(mRow_ReservationID) + ","
                            + SdlDB.SQLSetIdParm(mVenueID) + ""
                            + ",@EffectiveDate,@Amount)", con))
                        {
                            // Only the date is stored, so two entries on the same day with
                            // different times become two rows with the same EffectiveDate.
                            com.Parameters.Add("@EffectiveDate", System.Data.SqlDbType.DateTime).Value = ri.EffectiveDate.Date;
                            com.Parameters.Add("@Amount", System.Data.SqlDbType.Money).Value = ri.AmountAfterTax;
                            com.ExecuteNonQuery();
                        }
                    }

                }

            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("Could not save rate details", exc);
            }
        }
        #endregion

        #region CONTACTLIST PUBLIC METHODS
        /// <summary>
        /// Appends one rate to mRateDetails, which must already be non-null because it is not
        /// checked here. Duplicate dates are not merged, so each entry is inserted as its own row
        /// by saveReservationRates.
        /// </summary>
        public void addRateDetails(DateTime pEffectiveDate, decimal pAmountAfterTax)
        {
            rateInfo ri;
            ri.EffectiveDate = pEffectiveDate;
            ri.AmountAfterTax = pAmountAfterTax;
            mRateDetails.Add(ri);
        }
        /// <summary>
        /// Ids of zero or below are ignored. Otherwise the contact is loaded from the database and
        /// then appended through the SdlContact overload, with no check for a contact that is
        /// already in the list.
        /// </summary>
        public void addContact(int row_contactID)
        {
            if (row_contactID <= 0)
                return;

            SdlContact sc = new SdlContact();
            sc.load(row_contactID);
            addContact(sc);
            
        }

        /// <summary>
        /// Appends by copying into a new array one element longer; a null contact is ignored. For
        /// example, with two contacts the new array has three, and the new contact is at index 2.
        /// Index 0 stays first, and that contact supplies the guest name and the CRS contact when
        /// saving.
        /// </summary>
        public void addContact(SdlContact contact)
        {
            SdlContact[] newContacts;

            if (contact == null)
                return;

            if (mContacts == null)
            {
                newContacts = new SdlContact[1];
                newContacts[0] = contact;
            }
            else
            {
                newContacts = new SdlContact[mContacts.Length + 1];
                for (int i = 0; i < mContacts.Length;i++ )
                {
                    newContacts[i] = mContacts[i];
                }
                newContacts[mContacts.Length] = contact;
            }

            mContacts = newContacts;
        }

        /// <summary>
        /// Removes every contact whose Row_ContactID matches by building a filtered copy. The
        /// result is null when the list was null or when its only contact matched.
        /// </summary>
        public void removeContact(int row_contactID)
        {
            int counter = 0;
            SdlContact[] newContacts = null;

            if (row_contactID <= 0)            
                newContacts = null;                
            
            if (mContacts != null)
            {
                // A single contact is removed only when its Row_ContactID matches, and a
                // row_contactID of zero or below does not stop the filtering below.
                if (mContacts.Length == 1 && mContacts[0].Row_ContactID == row_contactID)
                {
                    newContacts = null;
                }
                else
                {                    

                    // Every contact that does not match is copied, and the new array is then
                    // trimmed to the number of contacts kept.
                    newContacts = new SdlContact[mContacts.Length];

                    for (int i = 0; i < mContacts.Length; i++)
                    {
                        if (mContacts[i].Row_ContactID != row_contactID)
                        {
                            newContacts[counter] = mContacts[i];
                            counter++;
                        }
                        
                    }
                    // When every contact in a longer list matches, the result is an empty array
                    // rather than null. For example, ids [7, 7] with 7 removed give an empty
                    // array, and ids [5, 7, 9] give [5, 9].
                    Array.Resize(ref newContacts, counter);
                }
                    
            }
            else
            {
                newContacts = null;
            }

            mContacts = newContacts;
        }
        /// <summary>
        /// With mContacts null, saveReservationContacts returns early, so clearing here does not
        /// remove the stored links.
        /// </summary>
        public void clearContacts()
        {
            mContacts = null;
        }

        #endregion

        #region Extra Product

        /// <summary>
        /// Gives the new item the lowest positive CRSChargeNo not held by any existing item,
        /// overwriting whatever value it carried, and then appends it. For example, existing
        /// numbers [1, 3] give 2 because 1 is found and 2 is not. Existing numbers [1, 2] have no
        /// gap, so the item gets Length + 1 = 3. The first item in an empty list gets 1.
        /// </summary>
        public void AddExtraProduct(SdlExtraProduct pExtraProduct)
        {
            if (pExtraProduct == null)
                return;

            pExtraProduct.CRSChargeNo = 1;

            if (mExtraProducts != null)
            {
                bool pcontinue = false;
                // Checking only 1 to Length is enough. If all n numbers are found, the n items
                // hold exactly 1 to n, so n + 1 is free. Otherwise the first number missing from
                // the list is used.
                for(int i=1;i<=mExtraProducts.Length;i++)
                {
                    bool pFound=false;
                    for (int j = 0; j < mExtraProducts.Length; j++)
                    {
                        if (mExtraProducts[j].CRSChargeNo == i)
                        {
                            pFound = true;
                            break;
                        }
                        
                    }

                    if (!pFound)
                    {
                        pcontinue = true;
                        pExtraProduct.CRSChargeNo = i;
                        break;
                    }
                    
                }

                if (!pcontinue)
                {
                    pExtraProduct.CRSChargeNo = mExtraProducts.Length + 1;
                }

                
            }

            // The array is replaced by a copy one element longer, in the same way as addContact.
            SdlExtraProduct[] newExtraProducts;

            if (mExtraProducts == null)
            {
                newExtraProducts = new SdlExtraProduct[1];
                newExtraProducts[0] = pExtraProduct;
            }
            else
            {
                newExtraProducts = new SdlExtraProduct[mExtraProducts.Length + 1];
                for (int i = 0; i < mExtraProducts.Length; i++)
                {
                    newExtraProducts[i] = mExtraProducts[i];
                }
                newExtraProducts[mExtraProducts.Length] = pExtraProduct;
            }

            mExtraProducts = newExtraProducts;
        }


        
        /// <summary>
        /// Removes every extra product carrying pCRSChargeNo. The remaining items keep their
        /// numbers, so the freed number is the one AddExtraProduct hands out next if it is the
        /// lowest gap.
        /// </summary>
        public void RemoveExtraProduct(int pCRSChargeNo)
        {
            int counter = 0;
            SdlExtraProduct[] newExtraProducts = null;

            // With zero extra products, or one that carries pCRSChargeNo, the list becomes null.
            if (mExtraProducts == null)
                newExtraProducts = null;
            else if (mExtraProducts.Length == 1 && mExtraProducts[0].CRSChargeNo == pCRSChargeNo)
            {
                newExtraProducts = null;
            }
            else
            {

                // Every item that does not carry pCRSChargeNo is copied, and the new array is
                // then trimmed to the number of items kept.
                newExtraProducts = new SdlExtraProduct[mExtraProducts.Length];

                for (int i = 0; i < mExtraProducts.Length; i++)
                {
                    if (mExtraProducts[i].CRSChargeNo != pCRSChargeNo)
                    {
                        newExtraProducts[counter] = mExtraProducts[i];
                        counter++;
                    }

                }
                // If several items share the number and all of them match, the result is an empty
                // array rather than null.
                Array.Resize(ref newExtraProducts, counter);
            }

            

            mExtraProducts = newExtraProducts;
        }

        /// <summary>
        /// For venueID &gt;= 0, deletes the venue's WebUpdated reservations after first deleting
        /// their contact links, transactions and rates. The child tables must be cleared first
        /// because their subqueries find the affected rows through SdReservations. A negative
        /// venueID does nothing and still returns true. Each statement runs on its own, so if a
        /// later delete fails, the earlier ones remain; the error is logged and false is returned.
        /// </summary>
        public static bool deleteAllReservations(int venueID)
        {
            SqlConnection con = SdlDB.newConnection();
            try
            {
                if (venueID >= 0)
                {
                  

                    con.Open();

                    new SqlCommand("DELETE FROM SxReservationContacts WHERE Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations WHERE VenueID = " + venueID + " AND WebUpdated = " + SdlDB.SQLBoolean(true) + ")", con).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdTransactions WHERE VenueID = " + venueID + " AND Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations WHERE VenueID = " + venueID + " AND WebUpdated = " + SdlDB.SQLBoolean(true) + ")", con).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdReservationRates WHERE Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations WHERE VenueID = " + venueID + " AND WebUpdated = " + SdlDB.SQLBoolean(true) + ")", con).ExecuteNonQuery();
                    new SqlCommand("DELETE FROM SdReservations WHERE VenueID = " + venueID + " AND WebUpdated = " + SdlDB.SQLBoolean(true), con).ExecuteNonQuery();
                    


                    con.Close();
                }
                return true;
            }
            catch (Exception exc)
            {
                if (con.State == ConnectionState.Open)
                    con.Close();

                SdlDB.WriteLog(exc, venueID, SdlDB.LogType.System);
                return false;
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so reference fields are shared with the original.
        /// addRateDetails on the clone adds to the same rate list the original sees. addContact and
        /// AddExtraProduct assign a new array only to the clone's field, and changes to a shared
        /// SdlContact object show in both reservations.
        /// </summary>
        public SdlReservation Clone()
        {
            return (SdlReservation)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns the first Row_ReservationID for the venue, channel and room reservation id, or
        /// -1 when nothing matches. A null room id is searched as an empty string. With several
        /// matches and no ORDER BY, the row returned is whichever the server reads first.
        /// </summary>
        public static int GetRow_ReservationIDFromRoomReservationID(int pVenueID, SdlDB.ChannelID pChannel, string pRoomReservationID, string pWebResNum = "")
        {
            int pRow_ResID = -1;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();

                // The WebResNumber test is added only when pWebResNum is non-empty, and the
                // parameter below is added under the same test. The two must stay in step, or the
                // command refers to an undeclared parameter.
                SqlCommand com = new SqlCommand("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                                            "WHERE VenueID = " + pVenueID + " AND ChannelID = " + (int)pChannel + " AND RoomReservationID = @RoomReservationID" + (string.IsNullOrEmpty(pWebResNum) ? "" : " AND WebResNumber=@WebResNumber"), con);
                com.Parameters.Add("@RoomReservationID", System.Data.SqlDbType.VarChar).Value = pRoomReservationID ?? "";
                if (!string.IsNullOrEmpty(pWebResNum))
                    com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum;

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with RoomResID(" + pRoomReservationID + ")'s" + (string.IsNullOrEmpty(pWebResNum) ? "" : " and WebResNumber(" + pWebResNum + ")'s") + " details...", exc);
            }
            return pRow_ResID;
        }

        /// <summary>
        /// Looks up by venue, channel, ReservationID and web reservation number, and returns -1
        /// when none match. The integer ReservationID is compared as a quoted literal, and a null
        /// pWebResNum is matched as an empty string.
        /// </summary>
        public static int GetRow_ReservationIDFromReservationID(int pVenueID, SdlDB.ChannelID pChannel, int pReservationID, string pWebResNum)
        {
            int pRow_ResID = -1;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();

                SqlCommand com = new SqlCommand("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                                            "WHERE VenueID = " + pVenueID + " AND ChannelID = " + (int)pChannel + " AND ReservationID = '" + pReservationID.ToString() + "' AND WebResNumber=@WebResNumber", con);
                com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with ReservationID(" + pReservationID + ")'s and WebResNumber(" + pWebResNum + ")'s details...", exc);
            }
            return pRow_ResID;
        }

        /// <summary>
        /// Returns every matching Row_ReservationID for the group folio in reader order, skipping
        /// values that are not positive. It returns an empty list when there are no matches, and
        /// throws a wrapped exception on error.
        /// </summary>
        public static List<int> GetRow_ReservationIDSFromGroupFolio(int pVenueID, SdlDB.ChannelID pChannel, int pGroupFolio, string pWebResNum)
        {
            List<int> pGroup_Row_ResID = new List<int>();
            int pRow_ResID = -1;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();

                SqlCommand com = new SqlCommand("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                                            "WHERE VenueID = " + pVenueID + " AND ChannelID = " + (int)pChannel + " AND GroupFolio = '" + pGroupFolio.ToString() + "' AND WebResNumber=@WebResNumber", con);
                com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                dr = com.ExecuteReader();

                while (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                    if (pRow_ResID > 0)
                    {
                        pGroup_Row_ResID.Add(pRow_ResID);
                    }
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with GroupFolio(" + pGroupFolio + ")'s and WebResNumber(" + pWebResNum + ")'s details...", exc);
            }
            return pGroup_Row_ResID;
        }


        /// <summary>
        /// Matches on the web reservation number alone, across all venues and channels, and returns
        /// the first row found or -1.
        /// </summary>
        public static int GetRow_ReservationIDFromWebResNum(string pWebResNum)
        {
            int pRow_ResID = -1;
            StringBuilder pWHERE = new StringBuilder();
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();
                pWHERE.Append("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                        "WHERE WebResNumber=@WebResNumber");

                SqlCommand com = new SqlCommand(pWHERE.ToString(), con);
                com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" + pWebResNum + ")'s details...", exc);
            }
            return pRow_ResID;
        }

        /// <summary>
        /// Like the overload above, but limited to one venue and channel. When isActive is null the
        /// active flag is not filtered, so active and inactive rows both match.
        /// </summary>
        public static int GetRow_ReservationIDFromWebResNum(int pVenueID, SdlDB.ChannelID pChannel, string pWebResNum, bool? isActive)
        {
            int pRow_ResID = -1;
            StringBuilder pWHERE = new StringBuilder();
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();
                pWHERE.Append("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                        "WHERE VenueID = " + pVenueID + " AND ChannelID = " + (int)pChannel + " AND WebResNumber=@WebResNumber");
                if (isActive.HasValue)
                    pWHERE.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));

                SqlCommand com = new SqlCommand(pWHERE.ToString(), con);
                com.Parameters.Add("@WebResNumber", System.Data.SqlDbType.VarChar).Value = pWebResNum ?? "";

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" + pWebResNum + ")'s details...", exc);
            }
            return pRow_ResID;
        }

        /// <summary>
        /// Builds a WHERE clause and hands it to load on a throwaway instance, returning whatever
        /// list load produces. Single quotes are doubled so the value stays inside the SQL string
        /// literal; for example, O'Neil is written as 'O''Neil'.
        /// </summary>
        public static List<SdlReservation> GetReservationsByWebResNum(int pVenueID, SdlDB.ChannelID pChannel, string pWebResNumber, bool? isActive)
        {
            
            List<SdlReservation> pReservations = new List<SdlReservation>();
            StringBuilder pWHERE = new StringBuilder();
            try
            {
                pWHERE.Append("WHERE VenueID = " + pVenueID +
                        " AND ChannelID = " + (int)pChannel +
                        " AND WebResNumber = '" + (pWebResNumber ?? "").Replace("'", "''") + "'");
                if (isActive.HasValue)
                    pWHERE.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));

                SdlReservation pRes = new SdlReservation();
                pReservations = pRes.load(pWHERE.ToString(), null);
            }
            catch (Exception exc)
            {
                pReservations = null;
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with WebResNumber(" + pWebResNumber + ")'s details...", exc);
            }
            return pReservations;
        }

        /// <summary>
        /// Same as GetReservationsByWebResNum with an extra RoomReservationID filter. Both string
        /// values are quoted with their single quotes doubled, and null values are matched as empty
        /// strings.
        /// </summary>
        public static List<SdlReservation> GetReservationsByRoomResID(int pVenueID, SdlDB.ChannelID pChannel, string pWebResNumber, string pRoomReservationID, bool? isActive)
        {

            List<SdlReservation> pReservations = new List<SdlReservation>();
            StringBuilder pWHERE = new StringBuilder();
            try
            {
                pWHERE.Append("WHERE VenueID = " + pVenueID +
                        " AND ChannelID = " + (int)pChannel +
                        " AND WebResNumber = '" + (pWebResNumber ?? "").Replace("'", "''") + "'" +
                        " AND RoomReservationID = '" + (pRoomReservationID ?? "").Replace("'", "''") + "'");
                if (isActive.HasValue)
                    pWHERE.Append(" AND isActive = " + SdlDB.SQLBoolean(isActive.Value));

                SdlReservation pRes = new SdlReservation();
                pReservations = pRes.load(pWHERE.ToString(), null);
            }
            catch (Exception exc)
            {
                pReservations = null;
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation with RoomReservationID(" + pRoomReservationID + ")'s details...", exc);
            }
            return pReservations;
        }

        /// <summary>
        /// Takes the part of pResRef before the first '|' and looks for a related reservation whose
        /// WebResNumber starts with that part followed by '|'. For "ABC|2" the pattern is 'ABC|%'.
        /// When the outer row already has a group id, the CASE picks the group leader among those
        /// matches. Otherwise it picks a match other than pResRef itself. pGroupFolio receives the
        /// found Row_ReservationID, and pGroupname receives the last name of its CRS contact.
        /// pResRef must not be null, because Split runs before the try.
        /// </summary>
        public static bool IsWebResGroup(string pResRef, out int pGroupFolio, out string pGroupname)
        {
            string[] sResRefParts = pResRef.Split('|');

            pGroupFolio = -1;
            pGroupname = "";

            bool pExists = false;
            int pCRSGroupID = -1;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();

                // ISNULL gives a single space when the contact's last name is NULL; the outer
                // subquery is NULL when there is no CRS contact.
                SqlCommand com = new SqlCommand(" SELECT this.Row_ReservationID,this.CRS_GroupReservationID,(SELECT ISNULL(SdContacts.LastName, ' ') FROM SdContacts (NOLOCK) WHERE SdContacts.Row_ContactID = this.CRSContactID) AS Groupname " +
                    " FROM SdReservations AS this (NOLOCK) WHERE this.Row_ReservationID = CASE " +
                    " WHEN ((this.CRS_GroupReservationID IS NOT NULL) AND (this.CRS_GroupReservationID > 0)) THEN " +
                    " (SELECT TOP 1 x.Row_ReservationID FROM SdReservations AS x (NOLOCK) WHERE (x.WebResNumber LIKE (@ResRefPart + '|%')) AND (x.Row_ReservationID = x.CRS_GroupReservationID)) " +
                    " ELSE " +
                    " (SELECT TOP 1 x.Row_ReservationID FROM SdReservations AS x (NOLOCK) WHERE (x.WebResNumber LIKE (@ResRefPart + '|%')) AND (x.WebResNumber != @ResRef))" +
                    "  end" , con);
                com.Parameters.Add("@ResRefPart", System.Data.SqlDbType.VarChar).Value = sResRefParts[0];
                com.Parameters.Add("@ResRef", System.Data.SqlDbType.VarChar).Value = pResRef;

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pGroupFolio = SdlDB.SQLGetId(dr, 0);
                    pCRSGroupID = dr.IsDBNull(1) ? -1 : SdlDB.SQLGetId(dr, 1);
                    pGroupname = SdlDB.SQLGetString(dr, 2);
                    pExists = true;
                }
                // The reader is closed before the update because, by default, a SqlConnection
                // cannot run another command while a reader is open on it.
                dr.Close();
                // dr.IsDBNull gives -1 for a NULL group id, so a found row with no group link is
                // made the leader of its own group.
                if (pExists && pCRSGroupID <= 0 && pGroupFolio > 0)
                {
                    // this query, simply updates SdReservations set CRS_GroupReservationID, groupName = groupfolio, groupname where groupfolio is row_reservationid
                    SqlCommand updateCom = new SqlCommand("UPDATE SdReservations SET CRS_GroupReservationID = Row_ReservationID, GroupName = @GroupName WHERE Row_ReservationID=" + pGroupFolio, con);
                    updateCom.Parameters.Add("@GroupName", System.Data.SqlDbType.VarChar).Value = pGroupname ?? "";
                    updateCom.ExecuteNonQuery();
                }
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation details...", exc);
            }
            return pExists;
        }

        /// <summary>
        /// Returns the Row_ReservationID of the row with this reservation's ReservationID in its
        /// venue, or -1 when none exists. Errors are logged and rethrown wrapped.
        /// </summary>
        private int getRow_ReservationID()
        {
            int pRow_ResID = -1;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                con.Open();

                SqlCommand com = new SqlCommand("SELECT Row_ReservationID FROM SdReservations (NOLOCK) " +
                                            "WHERE ReservationID=" + mReservationID + " AND VenueID=" + mVenueID, con);

                dr = com.ExecuteReader();
                if (dr.Read())
                {
                    pRow_ResID = SdlDB.SQLGetId(dr, 0);
                }
                dr.Close();
                con.Close();
            }
            catch (Exception exc)
            {
                con.Close();
                SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlReservation : Error in Reservations table, could not load Reservation (" + mReservationID + ")'s details...", exc);
            }
            return pRow_ResID;
        }

        #endregion
    }
}
