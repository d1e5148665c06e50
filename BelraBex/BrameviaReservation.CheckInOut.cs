/*
 * Static database helpers for front-desk arrivals and departures. They list reservations ready to
 * check in, estimate a reservation's room charge from a custom rate or monthly rate tables, list
 * the billing entries due at checkout, and add, read and remove conference bill-account links in
 * SxReservationBillAccounts. Each method opens its own handler from
 * DatabaseHandler.GetDatabaseHandler inside a using block, builds its SQL text, reads results by
 * column position, and wraps any failure in a new Exception with the original as the inner
 * exception. Contact and account tables are named through SdlCache.GetSharedTableName. Only
 * AddConfBillAccount depends on instance state, through mReservationID.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class BrameviaReservation
    {
        /// <summary>
        /// Lists reservations arriving on the given date that are not yet in house, no-show or
        /// cancelled, and are still active, with one entry per guest row the join returns.
        /// </summary>
        public static List<ReadyForCheckInReservations> loadReadyForCheckInReservations(DateTime pArrivalDate, bool pCheckAllGuests)
        {
            string lSQL = "";
            // Starts empty and is returned as is when no row matches, so callers get an empty list
            // rather than null.
            List<ReadyForCheckInReservations> lReservations = new List<ReadyForCheckInReservations>();

            try
            {
                // Columns are read back by position, from 0 for ReservationID to 10 for
                // PreCheckIn. Adding or reordering a column here means changing every index in the
                // reading loop below.
                lSQL = "SELECT A.ReservationID,A.ProductID,C.ContactID,C.Firstname,C.Lastname,A.Remarks,A.GroupName,A.DateArrival,A.DateDepart,X.PreCheckInSent,X.PreCheckIn FROM SdReservations A";
                // When every guest is checked, each contact linked through SxReservationContacts
                // gets its own row, so a reservation with three linked guests yields three
                // entries. Otherwise only the reservation's primary contact is returned.
                if (pCheckAllGuests == true)
                {
                    // Both joins are inner joins, so in this mode a reservation with no
                    // SxReservationContacts row is left out entirely.
                    lSQL += " INNER JOIN SxReservationContacts X ON A.ReservationID = X.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON X.ContactID = C.ContactID";
                }
                else
                {
                    // A left join is used here so the primary contact is still listed when it has
                    // no SxReservationContacts row; the pre-check-in columns then come back null.
                    lSQL += " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON A.ContactID=C.ContactID LEFT JOIN SxReservationContacts X ON X.ContactID=A.ContactID AND A.ReservationID = X.ReservationID ";
                }
                // The status and flag values are built into the SQL text from enums and helpers;
                // only the arrival date is passed as a parameter.
                lSQL += " WHERE A.DateArrival=@DateArrival AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Inhouse).ToString() + " AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.NoShow).ToString() + " AND A.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Cancelled).ToString() + " AND A.NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND A.IsActive=" + DatabaseHandler.SQLBoolean(true);

                // The handler is disposed when this block ends, which is after the reader below
                // has been read to the end and closed.
                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSQL, null);
                    // DateArrival is compared with equality, so a stored value matches only when
                    // it equals pArrivalDate exactly, including any time part.
                    lDatabase.AddParameter("@DateArrival", DbType.DateTime, pArrivalDate, ParameterDirection.Input);
                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        // Each row becomes one list entry. In all-guests mode the same
                        // ReservationID can therefore appear several times, once for each linked
                        // contact, and each entry carries that contact's own names and
                        // pre-check-in values.
                        while (lReader.Read())
                        {
                            ReadyForCheckInReservations lItem = new ReadyForCheckInReservations();

                            lItem.ReservationID = lDatabase.SQLGetId(lReader, 0);
                            // ProductID is read before the names because the room label below is
                            // built from it.
                            lItem.ProductID = lDatabase.SQLGetId(lReader, 1);
                            lItem.ContactID = lDatabase.SQLGetId(lReader, 2);
                            // The room label is built from two product lookups per row, in the
                            // form "name - description".
                            lItem.RoomName = BrameviaProducts.GetProductName(lItem.ProductID) + " - " + BrameviaProducts.GetProductDescription(lItem.ProductID);
                            // Result columns 3 to 6 are the contact's first and last name, then
                            // the reservation's remarks and group name, in select-list order.
                            lItem.FirstName = lDatabase.SQLGetString(lReader, 3);
                            lItem.LastName = lDatabase.SQLGetString(lReader, 4);
                            lItem.Remarks = lDatabase.SQLGetString(lReader, 5);
                            lItem.GroupName = lDatabase.SQLGetString(lReader, 6);
                            // Columns 7 and 8 are the reservation's arrival and departure dates.
                            // The arrival date equals pArrivalDate because of the WHERE clause.
                            lItem.ArrivalDate = lDatabase.SQLGetDateTime(lReader, 7);
                            lItem.DepartureDate = lDatabase.SQLGetDateTime(lReader, 8);
                            lItem.PreCheckInSent = lDatabase.SQLGetDateTime(lReader, 9);
                            lItem.PreCheckIn = lDatabase.SQLGetDateTime(lReader, 10);

                            lReservations.Add(lItem);
                        }
                    }
                }
                return lReservations;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed lookup, is rethrown wrapped with the original as
                // the inner exception.
                throw new Exception("Could not load reservations", ex);
            }
        }

        /// <summary>
        /// Estimates the room charge for a reservation. A null reservation, or a custom rate with
        /// no CustomRateID, returns 0.
        /// </summary>
        public static decimal GetReservationRateForcast(BrameviaReservation pRes)
        {
            // new decimal() is zero, so every early return below yields 0.
            decimal lTotalAmount = new decimal();

            // A null reservation returns before any database lookup is made.
            if (pRes == null)
            {
                return lTotalAmount;
            }
            else
            {
                try
                {
                    // A custom rate is priced once as a single amount, with no per-night loop.
                    // Monthly rates, in the else branch, are added night by night.
                    if (pRes.RateNameID == (int)Constants.RateNameIDs.CustomRate)
                    {
                        if (pRes.CustomRateID <= 0)
                        {
                            return lTotalAmount;
                        }
                        else
                        {
                            // The custom rate is built from CustomRateID, and its RateType picks
                            // one of the three pricing rules below. A RateType that matches none
                            // of them leaves the total at 0.
                            BrameviaCustomRate customRate = new BrameviaCustomRate(pRes.CustomRateID);
                            switch (customRate.RateType)
                            {
                                // A unit rate is a flat amount, whatever the number of guests.
                                case (short)Constants.RateTypes.UNIT:
                                    // Assignment is used because the total is still 0 here. The
                                    // unit amount is not multiplied by guests or by nights.
                                    lTotalAmount = customRate.Unit;
                                    break;
                                // Per-person pricing: for example, 2 adults at 50 plus 1 Child1 at
                                // 20 gives 2*50 + 1*20 = 120. Child groups with a count of 0 or
                                // less add nothing.
                                case (short)Constants.RateTypes.PP:
                                    // The adult part is added without a count check, so 0 adults
                                    // adds nothing for adults while child groups are still
                                    // charged.
                                    lTotalAmount += customRate.Adultpp * pRes.Adults;
                                    lTotalAmount += pRes.Child1 > 0 ? customRate.Child1pp * pRes.Child1 : new decimal();
                                    lTotalAmount += pRes.Child2 > 0 ? customRate.Child2pp * pRes.Child2 : new decimal();
                                    lTotalAmount += pRes.Child3 > 0 ? customRate.Child3pp * pRes.Child3 : new decimal();
                                    break;
                                case (short)Constants.RateTypes.PAX:
                                    // For a PAX rate, the rate for the matching adult count is
                                    // multiplied by that count, so two adults at an Adult2 rate of
                                    // 80 give 160. Adult counts that match no case add no adult
                                    // charge, but child charges are still added.
                                    switch (pRes.Adults)
                                    {
                                        case (short)Constants.AdultAmounts.ONE:
                                            lTotalAmount = customRate.Adult1;
                                            break;
                                        case (short)Constants.AdultAmounts.TWO:
                                            // Each case multiplies the figure for that adult count
                                            // by the count itself, so three adults with Adult3 at
                                            // 60 give 180. Only the ONE case takes its figure as
                                            // is.
                                            lTotalAmount = customRate.Adult2 * 2;
                                            break;
                                        case (short)Constants.AdultAmounts.THREE:
                                            lTotalAmount = customRate.Adult3 * 3;
                                            break;
                                        case (short)Constants.AdultAmounts.FOUR:
                                            lTotalAmount = customRate.Adult4 * 4;
                                            break;
                                        case (short)Constants.AdultAmounts.FIVE:
                                            lTotalAmount = customRate.Adult5 * 5;
                                            break;
                                        case (short)Constants.AdultAmounts.SIX:
                                            lTotalAmount = customRate.Adult6 * 6;
                                            break;
                                        case (short)Constants.AdultAmounts.SEVEN:
                                            lTotalAmount = customRate.Adult7 * 7;
                                            break;
                                        case (short)Constants.AdultAmounts.EIGHT:
                                            lTotalAmount = customRate.Adult8 * 8;
                                            break;
                                        case (short)Constants.AdultAmounts.NINE:
                                            // Adult9p is used only when Adults equals the NINE
                                            // value exactly, because each case matches a single
                                            // value.
                                            lTotalAmount = customRate.Adult9p * 9;
                                            break;
                                    }
                                    // In PAX mode, child charges use the Child1-3 fields, not the
                                    // Child1pp-3pp fields used in per-person mode.
                                    lTotalAmount += pRes.Child1 > 0 ? customRate.Child1 * pRes.Child1 : new decimal();
                                    lTotalAmount += pRes.Child2 > 0 ? customRate.Child2 * pRes.Child2 : new decimal();
                                    lTotalAmount += pRes.Child3 > 0 ? customRate.Child3 * pRes.Child3 : new decimal();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The priced nights run from arrival up to, but not including, departure.
                        DateTime StartDate = pRes.DateArrival;
                        DateTime EndDate = pRes.DateDeparture;
                        // The product's type ID selects which row of each month's rate set applies
                        // to this reservation.
                        int lProductTypeID = BrameviaProducts.GetProductTypeID(pRes.ProductID);

                        // The stay length in whole nights is departure minus arrival, so arriving
                        // on the 3rd and leaving on the 6th gives 3. Zero or negative spans are
                        // priced as one night.
                        int totalDays = (EndDate - StartDate).Days; //TotalNights=TotalDays
                        // For example, arriving and leaving on the same day gives 0, which is
                        // raised to 1 so that at least one night is priced.
                        if (totalDays <= 0)
                        {
                            totalDays = 1;
                        }
                        // The day index is zero-based into the month's daily arrays, so arrival on
                        // the 5th reads index 4.
                        int currentDay = (int)(StartDate.Day) - 1;
                        // PAX is the default rate type until a matching product type row sets one.
                        int lType = (int)Constants.RateTypes.PAX;

                        // Rates are loaded for the arrival month first. Each night checks whether
                        // that night's month and year still match the loaded set.
                        BrameviaMonthRates lMonthRates = new BrameviaMonthRates(StartDate.Month, StartDate.Year, pRes.RateNameID);
                        // One pass per night: index 0 is the arrival night, and
                        // StartDate.AddDays(index) is the night being priced.
                        for (int index = 0; index < totalDays; index++)
                        {
                            // The set is reloaded when it is empty, or when its first row's month
                            // or year no longer matches the night, and the day index is then reset
                            // from that night's date. Traced for arrival on 30 January and
                            // departure on 2 February: night 0 reads index 29, night 1 reads index
                            // 30, and night 2 falls in February, reloads and reads index 0.
                            if (lMonthRates.mRateVals == null || lMonthRates.mRateVals[0].mMonth != StartDate.AddDays(index).Month || lMonthRates.mRateVals[0].mYear != StartDate.AddDays(index).Year)
                            {
                                lMonthRates.Load(pRes.RateNameID, StartDate.AddDays(index).Month, StartDate.AddDays(index).Year);
                                currentDay = StartDate.AddDays(index).Day - 1;
                            }
                            // When loading still yields no rows, the night adds nothing and the
                            // day index is not advanced. The next night then reloads because the
                            // set is null, and resets the index from its own date.
                            if (lMonthRates.mRateVals != null)
                            {
                                // Month and year are checked again after any reload above. If the
                                // first row still does not match, the else branches set the index
                                // to 0 and the increment below makes it 1.
                                if (lMonthRates.mRateVals[0].mMonth == StartDate.AddDays(index).Month)
                                {
                                    if (lMonthRates.mRateVals[0].mYear == StartDate.AddDays(index).Year)
                                    {
                                        // Reloads the rates for the night's month and year before
                                        // reading the daily value.
                                        lMonthRates.Load(pRes.RateNameID, StartDate.AddDays(index).Month, StartDate.AddDays(index).Year);
                                        if (lMonthRates != null)
                                        {
                                            if (lMonthRates.mRateVals != null)
                                            {
                                                // Each element of mRateVals holds one product type's
                                                // daily arrays for the loaded month. The elements
                                                // are scanned in stored order.
                                                for (int lProducTypeCount = 0; lProducTypeCount < lMonthRates.mRateVals.Length; lProducTypeCount++)
                                                {
                                                    // Only the first rate row for the reservation's
                                                    // product type is used; the break below stops the
                                                    // scan there.
                                                    if (lMonthRates.mRateVals[lProducTypeCount].mProductTypeID == lProductTypeID)
                                                    {
                                                        // The matched row's rate type replaces the PAX
                                                        // default. When no row matches the product type, the
                                                        // night adds nothing to the total.
                                                        lType = lMonthRates.mRateVals[lProducTypeCount].mRateType;
                                                        switch (lType)
                                                        {
                                                            case (short)Constants.RateTypes.UNIT:
                                                                // A unit rate adds that day's amount once per night,
                                                                // whatever the guest count. For example, three
                                                                // nights at 100 give 300.
                                                                lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mUnit[currentDay];
                                                                break;
                                                            //break out of the switch 
                                                            case (short)Constants.RateTypes.PP:
                                                                // This is the per-night version of the per-person
                                                                // formula, read from the day-indexed arrays.
                                                                lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdultpp[currentDay] * pRes.Adults;
                                                                // Child groups with a count of 0 or less add nothing
                                                                // for the night, the same rule as the custom
                                                                // per-person case.
                                                                lTotalAmount += pRes.Child1 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild1pp[currentDay] * pRes.Child1 : new decimal();
                                                                lTotalAmount += pRes.Child2 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild2pp[currentDay] * pRes.Child2 : new decimal();
                                                                lTotalAmount += pRes.Child3 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild3pp[currentDay] * pRes.Child3 : new decimal();
                                                                break;
                                                            //break out of the switch 
                                                            case (short)Constants.RateTypes.PAX:
                                                                // Per-night PAX pricing multiplies the adult-count
                                                                // rate by the count, as in the custom-rate branch.
                                                                switch (pRes.Adults)
                                                                {
                                                                    case (short)Constants.AdultAmounts.ONE:
                                                                        // One adult takes mAdult1 unmultiplied, as in the
                                                                        // custom branch. For two adults with mAdult2 at 80
                                                                        // on each of three nights, the adult part is 3 × 160
                                                                        // = 480.
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult1[currentDay];
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.TWO:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult2[currentDay] * 2;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.THREE:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult3[currentDay] * 3;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.FOUR:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult4[currentDay] * 4;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.FIVE:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult5[currentDay] * 5;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.SIX:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult6[currentDay] * 6;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.SEVEN:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult7[currentDay] * 7;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.EIGHT:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult8[currentDay] * 8;
                                                                        break;
                                                                    case (short)Constants.AdultAmounts.NINE:
                                                                        lTotalAmount += lMonthRates.mRateVals[lProducTypeCount].mAdult9p[currentDay] * 9;
                                                                        break;
                                                                }
                                                                // PAX child charges come from the mChild1-3 arrays,
                                                                // not the per-person mChild1pp-3pp arrays used in
                                                                // the PP case.
                                                                lTotalAmount += pRes.Child1 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild1[currentDay] * pRes.Child1 : new decimal();
                                                                lTotalAmount += pRes.Child2 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild2[currentDay] * pRes.Child2 : new decimal();
                                                                lTotalAmount += pRes.Child3 > 0 ? lMonthRates.mRateVals[lProducTypeCount].mChild3[currentDay] * pRes.Child3 : new decimal();
                                                                break;
                                                            //break out of the switch 
                                                            default:
                                                                // A rate type outside the three known values adds
                                                                // nothing for the night, but the scan still stops at
                                                                // this row because of the break that follows the
                                                                // switch.
                                                                break;
                                                        }
                                                        break;//Done with Rates, don't need more then one
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //switched to a new Year continue
                                        currentDay = 0;
                                    }
                                }
                                else
                                {
                                    //switched to a new month continue
                                    currentDay = 0;
                                }
                                // The day index moves forward once for every night in the loop.
                                currentDay++;
                            }
                        }//end
                    }
                    // For monthly rates the result is the sum over all nights; for a custom rate
                    // it is the single amount worked out above.
                    return lTotalAmount;
                }
                catch (Exception ex)
                {
                    // Errors, including out-of-range day indexes, are rethrown wrapped with the
                    // original as the inner exception.
                    throw new Exception("Could not get reservation rate forcast", ex);
                }
            }
        }

        /// <summary>
        /// Lists the billing entries due for checkout on the given date. Depending on the
        /// reservation, these can be for the other account, the agent accounts, conference bill
        /// accounts and the primary contact. When pZeroBalanceIsActive is true, only entries with a
        /// balance above 0 are included.
        /// </summary>
        public static List<ReadyForCheckOutReservations> loadReadyForCheckOutReservations(DateTime pDepartureDate, bool pZeroBalanceIsActive)
        {
            string lSQL = "";
            // The query returns one row per reservation contact. This list makes sure the account
            // entries for a reservation are built only from its first row.
            List<int> lAddedReservations = new List<int>();
            // Entries are appended in query row order. A reservation can contribute several
            // entries, one for each listed account and one for each contact.
            List<ReadyForCheckOutReservations> lReservations = new List<ReadyForCheckOutReservations>();

            try
            {
                // Each balance sums only uncancelled transactions for this reservation. The
                // contact balance counts transactions with no account; the others count
                // transactions for the matching account ID. A sum over no rows comes back null.
                lSQL = "SELECT " +
                       "SdReservations.ReservationID," +
                       "SdReservations.IsConference," +
                       "SdlProducts.Name," +
                       "SdlProducts.Description," +
                       "SdReservations.DateArrival," +
                       "SdReservations.DateDepart," +
                       "SxReservationContacts.ContactID," +
                       "SdReservations.Other_AccountID," +
                       "SdReservations.Agent_AccountID," +
                       "SdReservations.Agent2_AccountID," +
                       "SdReservations.GroupName," +
                       "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID)," +
                       "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=SxReservationContacts.ContactID)," +
                       "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID IS NULL AND SdTransactions.ContactID=SxReservationContacts.ContactID AND SdTransactions.Cancel_TransactionID IS NULL)," +
                       "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Other_AccountID AND SdTransactions.Cancel_TransactionID IS NULL)," +
                       "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent_AccountID AND SdTransactions.Cancel_TransactionID IS NULL)," +
                       "(SELECT SUM(Amount) FROM SdTransactions WHERE ReservationID=SdReservations.ReservationID AND SdTransactions.AccountID=SdReservations.Agent2_AccountID AND SdTransactions.Cancel_TransactionID IS NULL) " +
                       "FROM " +
                       "SdReservations INNER JOIN SxReservationContacts ON SxReservationContacts.ReservationID=SdReservations.ReservationID " +
                       "FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID " +
                       "WHERE " +
                       "SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND " +
                       "SdReservations.IsConfRoom=" + DatabaseHandler.SQLBoolean(false) + " AND " +
                       "(" +
                           "SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(true) + " OR " +
                           "(" +
                               "SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND " +
                               "SxReservationContacts.HaveAccount=" + DatabaseHandler.SQLBoolean(true) + " " +
                           ") " +
                       ") " +
                       "AND SdReservations.DateDepart=@DateDepart AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.NoShow).ToString() + " AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.CheckedOut).ToString() + " " + 
                       "AND SdReservations.ReservationStatusID<>" + ((int)Enums.ReservationStatus.Cancelled).ToString();
                // The WHERE conditions on SdReservations drop product-only rows from the full
                // outer join, so every row belongs to a reservation. A reservation without a
                // product still comes back, with null product columns.
                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSQL, null);
                    // Rows are limited to active reservations that are not conference rooms,
                    // depart on exactly pDepartureDate, and are not no-show, checked out or
                    // cancelled. Conferences return every linked contact; other reservations
                    // return only contacts whose HaveAccount flag is set.
                    lDatabase.AddParameter("@DateDepart", DbType.DateTime, pDepartureDate, ParameterDirection.Input);
                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            ReadyForCheckOutReservations lItem = new ReadyForCheckOutReservations();

                            // Column positions: 0 ReservationID, 1 IsConference, 2 and 3 product
                            // name and description, 4 and 5 arrival and departure, 6 ContactID, 7
                            // to 9 the Other, Agent and Agent2 account IDs, 10 GroupName, 11 and
                            // 12 the contact's first and last name.
                            Int32 lReservationID = lDatabase.SQLGetId(lReader, 0);
                            // IsConference decides which accounts are listed and whether entries
                            // are labelled Conference or with the product's room label.
                            Boolean lIsConference = lDatabase.SQLGetBoolean(lReader, 1);
                            // The room label is the trimmed product name and description joined by
                            // a dash. Non-conference entries use it, and so do later contact rows
                            // of a conference.
                            String lRoom = lDatabase.SQLGetString(lReader, 2).Trim() + " - " + lDatabase.SQLGetString(lReader, 3).Trim();
                            DateTime lArrivalDate = lDatabase.SQLGetDateTime(lReader, 4);
                            DateTime lDepartureDate = lDatabase.SQLGetDateTime(lReader, 5);
                            // Group is filled only on non-conference entries and later contact
                            // rows. First-row conference entries get an empty group.
                            String lGroup = lDatabase.SQLGetString(lReader, 10).Trim();
                            // Result columns 13 to 16 are the balances, in the same order as the
                            // subqueries in the select list.
                            Decimal lPrimaryContactBalance = lDatabase.SQLGetDecimal(lReader, 13);
                            Decimal lOtherAccountBalance = lDatabase.SQLGetDecimal(lReader, 14);
                            Decimal lAgentAccountBalance = lDatabase.SQLGetDecimal(lReader, 15);
                            Decimal lAgentAccountBalance2 = lDatabase.SQLGetDecimal(lReader, 16);

                            // This branch runs only for the first row of a reservation. Later
                            // rows, for other contacts, go to the else branch and add only a
                            // contact entry.
                            if (!lAddedReservations.Contains(lReservationID))
                            {
                                // The query has no ORDER BY, so which contact's row comes first,
                                // and therefore drives the account entries, is not fixed. Rows of
                                // one reservation need not be adjacent, because the check is by ID
                                // rather than by position.
                                lAddedReservations.Add(lReservationID);

                                if (lIsConference == true)
                                {
                                    // The Other account, column 7, is the first choice for billing
                                    // a conference.
                                    Int32 lOtherAccountID = lDatabase.SQLGetId(lReader, 7);

                                    // A conference with an Other account is billed to that
                                    // account. Without one, it falls back to the primary contact's
                                    // own balance, and AccountID is set to -1.
                                    if (lOtherAccountID > 0)
                                    {
                                        // With filtering on, only balances strictly above 0 are
                                        // listed, so zero and credit balances are dropped.
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (lOtherAccountBalance > 0)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                // The entry carries the contact from column 6 as
                                                // well as the account, so a conference Other entry
                                                // has both IDs set. Non-conference account entries
                                                // use -1 for the contact.
                                                lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                                lItem.AccountID = lOtherAccountID;
                                                lItem.Room = "Conference";
                                                // Column 7 is read again here and holds the same ID
                                                // as lOtherAccountID.
                                                lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 7));
                                                lItem.Group = "";
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lOtherAccountBalance;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                        else
                                        {
                                            // Without filtering, the entry is added whatever its
                                            // balance, including zero or a credit.
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                            lItem.AccountID = lOtherAccountID;
                                            lItem.Room = "Conference";
                                            lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 7));
                                            lItem.Group = "";
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lOtherAccountBalance;
                                            lReservations.Add(lItem);
                                        }
                                    }
                                    else
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (lPrimaryContactBalance > 0)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                                // AccountID -1 marks an entry billed to the contact
                                                // rather than to an account.
                                                lItem.AccountID = -1;
                                                lItem.Room = "Conference";
                                                // The display name joins the trimmed first and last
                                                // names with a dash, so Anna and Berg give Anna -
                                                // Berg.
                                                lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                                lItem.Group = "";
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lPrimaryContactBalance;
                                                lReservations.Add(lItem);
                                            }

                                        }
                                        else
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                            lItem.AccountID = -1;
                                            lItem.Room = "Conference";
                                            lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                            lItem.Group = "";
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lPrimaryContactBalance;
                                            lReservations.Add(lItem);
                                        }
                                    }

                                    // Conferences check only the Other and Agent accounts. Column
                                    // 9, Agent2, is read only in the non-conference branch.
                                    Int32 lAgentAccountID = lDatabase.SQLGetId(lReader, 8);
                                    // The agent account is skipped when it is the same as the
                                    // Other account, so one account is not listed twice.
                                    if (lAgentAccountID > 0 && lOtherAccountID != lAgentAccountID)
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (lAgentAccountBalance > 0)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                                lItem.AccountID = lAgentAccountID;
                                                lItem.Room = "Conference";
                                                lItem.Name = SdlAccount.GetName(lAgentAccountID);
                                                lItem.Group = "";
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lAgentAccountBalance;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                        else
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                            lItem.AccountID = lAgentAccountID;
                                            lItem.Room = "Conference";
                                            lItem.Name = SdlAccount.GetName(lAgentAccountID);
                                            lItem.Group = "";
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lAgentAccountBalance;
                                            lReservations.Add(lItem);
                                        }
                                    }

                                    // Reads the extra bill accounts or contacts linked to the
                                    // conference. Only links whose contact or account still exists
                                    // in the shared tables are returned.
                                    lSQL = "SELECT S.ContactID,S.AccountID FROM SxReservationBillAccounts S WHERE S.ReservationID=" + SBase.Utils.SQLSetIdParm(lReservationID) + " AND (S.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID=S.ContactID) OR S.AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID=S.AccountID))";
                                    lDatabase.CreateCommand(lSQL, null);
                                    using (DbDataReader lReader2 = lDatabase.ExecuteReader())
                                    {
                                        // Each returned link yields at most one entry, and a
                                        // conference can have several links.
                                        while (lReader2.Read())
                                        {
                                            // An account link takes precedence over a contact link
                                            // when both IDs are set.
                                            if (lDatabase.SQLGetId(lReader2, 1) > 0)
                                            {
                                                lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader2, 1));
                                            }
                                            else if (lDatabase.SQLGetId(lReader2, 0) > 0)
                                            {
                                                // When getContact returns null, Name keeps the value
                                                // it already held from an earlier entry or link.
                                                SdlContact lContact = SdlContact.getContact(lDatabase.SQLGetId(lReader2, 0));
                                                if (lContact != null)
                                                {
                                                    lItem.Name = lContact.Firstname + " - " + lContact.Lastname;
                                                }
                                            }

                                            // Extra bill accounts carry no computed balance. They
                                            // are added with a balance of 0, and only when zero
                                            // balances are not filtered out.
                                            if (!pZeroBalanceIsActive)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                // ContactID comes from the outer conference row, not
                                                // from the link, so every link entry carries that
                                                // row's contact.
                                                lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                                // AccountID is taken from the link even when the
                                                // link is to a contact and its account ID is not
                                                // above 0.
                                                lItem.AccountID = lDatabase.SQLGetId(lReader2, 1); ;
                                                lItem.Room = "Conference";
                                                lItem.Group = "";
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                // A fixed 0 balance is used because the main query
                                                // sums only the Other, Agent and Agent2 accounts and
                                                // the contact.
                                                lItem.Balance = 0;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For a non-conference reservation, each distinct account is
                                    // checked in turn: Other, Agent, then Agent2. Then the primary
                                    // contact entry is added. Contact entries use -1 for
                                    // AccountID, and account entries use -1 for ContactID.
                                    if (lDatabase.SQLGetId(lReader, 7) > 0)
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (lOtherAccountBalance > 0)
                                            {
                                                // For non-conference account entries, Room and Group
                                                // come from the product and the reservation, unlike
                                                // first-row conference entries.
                                                lItem.ReservationID = lReservationID;
                                                // ContactID -1 marks an entry billed to an account
                                                // rather than to a contact.
                                                lItem.ContactID = -1;
                                                lItem.AccountID = lDatabase.SQLGetId(lReader, 7);
                                                lItem.Room = lRoom;
                                                lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 7));
                                                lItem.Group = lGroup;
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lOtherAccountBalance;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                        else
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = -1;
                                            lItem.AccountID = lDatabase.SQLGetId(lReader, 7);
                                            lItem.Room = lRoom;
                                            lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 7));
                                            lItem.Group = lGroup;
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lOtherAccountBalance;
                                            lReservations.Add(lItem);
                                        }
                                    }

                                    // The Agent account is skipped when it matches the Other
                                    // account. For example, Other 12 and Agent 12 give a single
                                    // entry for account 12, carrying the Other balance.
                                    if (lDatabase.SQLGetId(lReader, 8) > 0 && lDatabase.SQLGetId(lReader, 7) != lDatabase.SQLGetId(lReader, 8))
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            if (lAgentAccountBalance > 0)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                lItem.ContactID = -1;
                                                lItem.AccountID = lDatabase.SQLGetId(lReader, 8);
                                                lItem.Room = lRoom;
                                                lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 8));
                                                lItem.Group = lGroup;
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lAgentAccountBalance;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                        else
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = -1;
                                            lItem.AccountID = lDatabase.SQLGetId(lReader, 8);
                                            lItem.Room = lRoom;
                                            lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 8));
                                            lItem.Group = lGroup;
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lAgentAccountBalance;
                                            lReservations.Add(lItem);
                                        }
                                    }

                                    // Agent2 is listed only when it differs from both the Other
                                    // and the Agent account.
                                    if (lDatabase.SQLGetId(lReader, 9) > 0 && lDatabase.SQLGetId(lReader, 9) != lDatabase.SQLGetId(lReader, 7) && lDatabase.SQLGetId(lReader, 9) != lDatabase.SQLGetId(lReader, 8))
                                    {
                                        if (pZeroBalanceIsActive)
                                        {
                                            // Agent2 is filtered on its own sum, from column 16.
                                            if (lAgentAccountBalance2 > 0)
                                            {
                                                lItem.ReservationID = lReservationID;
                                                lItem.ContactID = -1;
                                                lItem.AccountID = lDatabase.SQLGetId(lReader, 9);
                                                lItem.Room = lRoom;
                                                lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 9));
                                                lItem.Group = lGroup;
                                                lItem.ArrivalDate = lArrivalDate;
                                                lItem.DepartureDate = lDepartureDate;
                                                lItem.Balance = lAgentAccountBalance2;
                                                lReservations.Add(lItem);
                                            }
                                        }
                                        else
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = -1;
                                            lItem.AccountID = lDatabase.SQLGetId(lReader, 9);
                                            lItem.Room = lRoom;
                                            lItem.Name = SdlAccount.GetName(lDatabase.SQLGetId(lReader, 9));
                                            lItem.Group = lGroup;
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lAgentAccountBalance2;
                                            lReservations.Add(lItem);
                                        }
                                    }

                                    // The first row's contact is always considered last in this
                                    // branch, whether or not any account entry was added, and the
                                    // balance filter still applies to it.
                                    if (pZeroBalanceIsActive)
                                    {
                                        if (lPrimaryContactBalance > 0)
                                        {
                                            lItem.ReservationID = lReservationID;
                                            lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                            lItem.AccountID = -1;
                                            lItem.Room = lRoom;
                                            lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                            lItem.Group = lGroup;
                                            lItem.ArrivalDate = lArrivalDate;
                                            lItem.DepartureDate = lDepartureDate;
                                            lItem.Balance = lPrimaryContactBalance;
                                            lReservations.Add(lItem);
                                        }

                                    }
                                    else
                                    {
                                        lItem.ReservationID = lReservationID;
                                        lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                        lItem.AccountID = -1;
                                        lItem.Room = lRoom;
                                        lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                        lItem.Group = lGroup;
                                        lItem.ArrivalDate = lArrivalDate;
                                        lItem.DepartureDate = lDepartureDate;
                                        lItem.Balance = lPrimaryContactBalance;
                                        lReservations.Add(lItem);
                                    }
                                }
                            }
                            else
                            {
                                // Rows after the first for a reservation add only a contact entry,
                                // using the balance of that row's contact.
                                if (lIsConference == true)
                                {
                                    lItem.Group = "";
                                    lItem.Name = lGroup;
                                }
                                else
                                {
                                    lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                }

                                // The same strict above-zero filter applies here as for first-row
                                // contact entries.
                                if (pZeroBalanceIsActive)
                                {
                                    if (lPrimaryContactBalance > 0)
                                    {
                                        // For conferences, these later contact entries use the
                                        // product label and group name, not the Conference room
                                        // text and empty group used for the first row.
                                        lItem.ReservationID = lReservationID;
                                        lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                        lItem.AccountID = -1;
                                        lItem.Room = lRoom;
                                        lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                        lItem.Group = lGroup;
                                        lItem.ArrivalDate = lArrivalDate;
                                        lItem.DepartureDate = lDepartureDate;
                                        lItem.Balance = lPrimaryContactBalance;
                                        lReservations.Add(lItem);

                                    }
                                }
                                else
                                {
                                    // Without filtering, every later contact of the reservation is
                                    // listed, including contacts with no transactions.
                                    lItem.ReservationID = lReservationID;
                                    lItem.ContactID = lDatabase.SQLGetId(lReader, 6);
                                    lItem.AccountID = -1;
                                    lItem.Room = lRoom;
                                    lItem.Name = lDatabase.SQLGetString(lReader, 11).Trim() + " - " + lDatabase.SQLGetString(lReader, 12).Trim();
                                    lItem.Group = lGroup;
                                    lItem.ArrivalDate = lArrivalDate;
                                    lItem.DepartureDate = lDepartureDate;
                                    lItem.Balance = lPrimaryContactBalance;
                                    lReservations.Add(lItem);
                                }
                            }
                        }
                    }
                }
                // Empty when no reservation departs on the date, and never null.
                return lReservations;
            }
            catch (Exception ex)
            {
                // Failures in the main query, the bill-account query and the name lookups are all
                // wrapped with this one message.
                throw new Exception("Could not find reservations", ex);
            }
        }

        /// <summary>
        /// Returns the bill accounts linked to a reservation. The display text is the account name
        /// when an AccountID is set, otherwise the contact's name.
        /// </summary>
        public static List<BillAccount> GetConfBillAccounts(int pReservationID)
        {
            BillAccount lBillAccount = new BillAccount();
            List<BillAccount> lBillAccounts = new List<BillAccount>();

            try
            {
                // Unlike the checkout query, this reads every link for the reservation without
                // checking that its contact or account still exists.
                String lSQL = "SELECT AccountID,ContactID FROM SxReservationBillAccounts WHERE ReservationID=" + pReservationID.ToString();

                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSQL, null);

                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lBillAccount.AccountID = lDatabase.SQLGetId(lReader, 0);
                            lBillAccount.ContactID = lDatabase.SQLGetId(lReader, 1);

                            // An AccountID above 0 takes precedence. Otherwise the display text
                            // comes from ContactID, whatever its value.
                            if (lBillAccount.AccountID > 0)
                            {
                                lBillAccount.DisplayText = SdlAccount.GetName(lBillAccount.AccountID);
                            }
                            else
                            {
                                lBillAccount.DisplayText = SdlContact.GetNameSurname(lBillAccount.ContactID);
                            }

                            lBillAccounts.Add(lBillAccount);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Conf Bill Account", ex);
            }

            // Returns an empty list when the reservation has no links.
            return lBillAccounts;
        }

        /// <summary>
        /// Links a bill account to this instance's reservation. It returns true only when the
        /// insert affected a row.
        /// </summary>
        public Boolean AddConfBillAccount(BillAccount pBillAccount)
        {
            Boolean lBool = false;
            Int32 lLinkID = -1;

            try
            {
                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // The link ID is taken from the sequence before the insert, because LinkID is
                    // supplied explicitly in the SQL.
                    lLinkID = SdlSequence.GetNextValue("SxReservationBillAccounts");

                    // Both IDs are written as given, so the caller decides whether the link is to
                    // a contact, an account or both. Readers of this table take the account when
                    // AccountID is above 0. mReservationID must already hold this reservation's
                    // ID.
                    String lSQL = "INSERT INTO SxReservationBillAccounts (LinkID,ReservationID,ContactID,AccountID) VALUES (" +
                    Utils.SQLSetIdStr(lLinkID) + "," +
                    Utils.SQLSetIdStr(mReservationID) + "," +
                    Utils.SQLSetIdStr(pBillAccount.ContactID) + "," +
                    Utils.SQLSetIdStr(pBillAccount.AccountID) + ")";

                    lDatabase.CreateCommand(lSQL, null);

                    // The sequence value is used up even when the insert affects no row or fails.
                    if (lDatabase.ExecuteNonQuery() > 0)
                        lBool = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save Bill Account", ex);
            }

            return lBool;
        }

        /// <summary>
        /// Removes a link by account ID only; the contact is set to -1, so the account branch is
        /// used whenever pAccountID is greater than 0.
        /// </summary>
        public static Boolean RemoveConfBillAccount(Int32 pAccountID, Int32 pReservationID)
        {
            BillAccount lBillAccount = new BillAccount();

            lBillAccount.AccountID = pAccountID;
            // With a pAccountID of 0 or below, the other overload deletes by ContactID, so the
            // statement ends with ContactID=-1.
            lBillAccount.ContactID = -1;
            lBillAccount.DisplayText = "";

            return RemoveConfBillAccount(lBillAccount, pReservationID);
        }

        /// <summary>
        /// Deletes by AccountID when it is above 0, otherwise by ContactID. Returns false when no
        /// row matched.
        /// </summary>
        public static Boolean RemoveConfBillAccount(BillAccount pBillAccount, Int32 pReservationID)
        {
            Boolean lBool = false;

            try
            {
                // Every matching row is deleted, so duplicate links for the same account or
                // contact are removed together.
                String lSQL = "DELETE FROM SxReservationBillAccounts WHERE ReservationID=" + pReservationID.ToString();
                if (pBillAccount.AccountID > 0)
                {
                    lSQL += " AND AccountID=" + pBillAccount.AccountID.ToString();
                }
                else
                {
                    // This branch is taken for any AccountID of 0 or below, whatever the ContactID
                    // holds.
                    lSQL += " AND ContactID=" + pBillAccount.ContactID.ToString();
                }

                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSQL, null);

                    // True when at least one row was deleted, including when several duplicates
                    // went at once.
                    if (lDatabase.ExecuteNonQuery() > 0)
                        lBool = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete Bill Account", ex);
            }

            return lBool;
        }

        /// <summary>
        /// Counts accommodation transactions for the reservation in the active venue that are not
        /// transferred and not cancelled.
        /// </summary>
        public static Int32 GetActiveAccomTransactions(Int32 pResID)
        {
            // A transaction is counted only when its product's type is ACCOMMODATION, it belongs
            // to the reservation and to the venue in SdlCache.ActiveVenue, it is not transferred,
            // and no cancelling transaction points to it. The count therefore depends on which
            // venue is active.
            String lWhere = " INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdlProductTypes.ProductTypeType=" + ((Int32)Constants.ProductTypeType.ACCOMMODATION).ToString() + " AND SdTransactions.ReservationID=" + pResID.ToString() + " AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.IsTransferred=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
            // lWhere starts with the joins and carries its own WHERE clause.
            return Utils.CountRows("SdTransactions", lWhere);
        }

        /// <summary>
        /// pWhere is appended to the SQL as it is, so it must start with a space and WHERE. Leaving
        /// it empty clears the CRS fields on every reservation.
        /// </summary>
        public static void ResetCRSIDs(string pWhere = "")
        {
            string sql = string.Empty;
            try
            {
                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // Both CRS columns are set to NULL together. For example, passing " WHERE
                    // ReservationID=5" limits the reset to that reservation.
                    sql = "UPDATE SdReservations SET CRS_GroupID = NULL, CRSFolio = NULL" + pWhere;
                    lDatabase.CreateCommand(sql, null);

                    // The affected-row count is ignored, so a filter that matches nothing still
                    // returns normally.
                    lDatabase.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                // The error is logged before it is wrapped, so it is recorded even if a caller
                // catches the rethrown exception.
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not Update Reservation details", ex);
            }
        }

        /// <summary>
        /// DateTime.MaxValue stands for "no auto-cancel date". Returns true only when the
        /// reservation row was updated.
        /// </summary>
        public static bool CancelAutoCancelDate(int pResID, bool pIsAutoCancel)
        {
            bool result = false;
            string sql = string.Empty;

            try
            {
                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    // IsAutoCancel is set from pIsAutoCancel and written into the SQL text, while
                    // the date is passed as a parameter.
                    sql = "UPDATE SdReservations SET AutoCancelDate=@AutoCancelDate, IsAutoCancel=" + DatabaseHandler.SQLBoolean(pIsAutoCancel) + " WHERE ReservationID = " + pResID.ToString();
                    lDatabase.CreateCommand(sql, null);
                    lDatabase.AddParameter("@AutoCancelDate", DbType.DateTime, DateTime.MaxValue, ParameterDirection.Input);

                    // False when no reservation has pResID.
                    if(lDatabase.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Could not Update Reservation details", ex);
            }

            return result;
        }

        /// <summary>
        /// Returns a product ID from one conference-room reservation linked to the conference, or
        /// -1 when there is none. TOP 1 has no ORDER BY, so which row is returned is not fixed.
        /// </summary>
        public static Int32 GetFirstVenueProductIDFromConference(Int32 pReservationID)
        {
            int lProductID = -1;

            try
            {
                // Conference-room reservations point to their conference through
                // Conf_ReservationID.
                String lSQL = "SELECT TOP 1 ProductID FROM SdReservations WHERE IsConfRoom = " + DatabaseHandler.SQLBoolean(true) + " AND Conf_ReservationID = " + pReservationID.ToString();

                using (IDatabase lDatabase = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabase.CreateCommand(lSQL, null);

                    using (DbDataReader lReader = lDatabase.ExecuteReader())
                    {
                        // Only the first row is read. With no row the result stays -1.
                        if (lReader.Read())
                        {
                            lProductID = lDatabase.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the account details", ex);
            }

            return lProductID;
        }
    }
}
