/*
 * Server-side reservation operations: writing deposit terms, cancelling a reservation and booking
 * the money that follows, moving it to another product, and saving it behind a chain of checks.
 * Each database step opens its own handler from DatabaseHandler and disposes it when its using
 * block ends. Cancellation first marks the reservation row. It then reads the open transactions
 * and turns them into new reversing or cancellation-charge transactions through
 * BrameviaTransaction.SaveNew. Save runs DoAllChecks, which ends in CheckEnforcedFields, before
 * save(), and charges the stay through BrameviaTransactionGenerate only after that save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The reservation calls of WEBHOST's actions.
    /// </summary>
    public partial class BrameviaReservation
    {
        /// <summary>
        /// Stores a reservation's deposit terms; false when there is no such reservation.
        /// </summary>
        public static bool SaveDepositValues(Structs.ReservationDepositValues pValues)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // All six deposit columns are overwritten together, so a caller must fill every
                // field of pValues, not only the ones that changed.
                lDb.CreateCommand("UPDATE SdReservations SET DepositAmount=@DepositAmount,DepositPercentage=@DepositPercentage,ResDepositDate=@ResDepositDate," +
                                  "DepositNoDays=@DepositNoDays,DepositLessComm=@DepositLessComm,DepositRecalc=@DepositRecalc WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@DepositAmount", DbType.Decimal, pValues.DepositAmount, ParameterDirection.Input);
                lDb.AddParameter("@DepositPercentage", DbType.Decimal, pValues.DepositPercentage, ParameterDirection.Input);
                lDb.AddParameter("@ResDepositDate", DbType.DateTime, pValues.DepositDate, ParameterDirection.Input);
                lDb.AddParameter("@DepositNoDays", DbType.Decimal, pValues.DepositNoDays, ParameterDirection.Input);
                lDb.AddParameter("@DepositLessComm", DbType.Boolean, pValues.DepositLessComm, ParameterDirection.Input);
                lDb.AddParameter("@DepositRecalc", DbType.Boolean, pValues.DepositRecalc, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pValues.ReservationID, ParameterDirection.Input);
                return lDb.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Cancels the reservation, leaving it inactive as the desktop's cancel does: the deposit the guest paid stays as the
        /// cancellation charge (pProcessGuestPayment), and with pReverseAll each charge on it is reversed.
        /// </summary>
        public static bool ProcessDeductDepositCancelation(BrameviaReservation pReservation, string pReason, bool pProcessGuestPayment, bool pReverseAll, int pActiveUserID)
        {
            // Charges to reverse and the guest's payments are gathered while the reader is open,
            // and they are saved only after the connection is disposed.
            List<BrameviaTransaction> lCharges = new List<BrameviaTransaction>();
            // lPaid totals the open payments with their sign flipped: a payment row stored as -500
            // adds 500, so a guest who paid shows a positive figure.
            decimal lPaid = 0;
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // The status change runs first; when it touches no row the method returns false
                // before any transaction is read or written.
                lDb.CreateCommand("UPDATE SdReservations SET ReservationStatusID=@Status,IsActive=@Active,CancelReason=@Reason,CancelDate=@Now,Cancel_UserID=@UserID WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@Status", DbType.Int32, (int)Enums.ReservationStatus.Cancelled, ParameterDirection.Input);
                lDb.AddParameter("@Active", DbType.Boolean, false, ParameterDirection.Input);
                // A null reason is stored as an empty string.
                lDb.AddParameter("@Reason", DbType.String, pReason ?? "", ParameterDirection.Input);
                lDb.AddParameter("@Now", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                lDb.AddParameter("@UserID", DbType.Int32, pActiveUserID, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pReservation.ReservationID, ParameterDirection.Input);
                if (lDb.ExecuteNonQuery() <= 0)
                    return false;
                // Only transactions with no Cancel_TransactionID are read, so a transaction
                // already cancelled is not reversed again.
                lDb.CreateCommand("SELECT ProductID,Amount,Quantity,AccountID,PaymentTypeID FROM SdTransactions WHERE ReservationID=@ReservationID AND Cancel_TransactionID IS NULL");
                lDb.AddParameter("@ReservationID", DbType.Int32, pReservation.ReservationID, ParameterDirection.Input);
                using (DbDataReader lDr = lDb.ExecuteReader())
                    while (lDr.Read())
                    {
                        // A row with a payment type above zero counts as a payment. Otherwise a
                        // row with a product counts as a charge and is kept with its amount
                        // negated, and rows with neither are skipped. Example: a charge of 300
                        // with quantity 2 becomes a new transaction of -300, quantity 2, on the
                        // same account and product.
                        if (lDb.SQLGetId(lDr, 4) > 0) lPaid -= lDb.SQLGetDecimal(lDr, 1);
                        else if (lDb.SQLGetId(lDr, 0) > 0)
                            lCharges.Add(new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income) { ProductID = lDb.SQLGetId(lDr, 0), Amount = -lDb.SQLGetDecimal(lDr, 1), Quantity = (short)lDb.SQLGetDecimal(lDr, 2), AccountID = lDb.SQLGetId(lDr, 3), Comments = pReason });
                    }
            }
            // lDone starts true and each SaveNew result is and-ed in, so one failed save makes the
            // result false while the other saves still run and the reservation stays cancelled.
            bool lDone = true;
            if (pReverseAll)
                foreach (BrameviaTransaction lTran in lCharges)
                    lDone &= lTran.SaveNew(lTran.AccountID, pReservation.ReservationID, lTran.ProductID, -1, false, pActiveUserID);
            // The cancellation charge equals what was paid and goes to the reservation's
            // OtherAccID under the Cancellation core product; nothing is booked when the payments
            // net to zero or less.
            if (pProcessGuestPayment && lPaid > 0)
                lDone &= new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Income) { Amount = lPaid, Quantity = 1, DateEffective = DateTime.Today, Comments = pReason }
                    .SaveNew(pReservation.OtherAccID, pReservation.ReservationID, (int)Enums.CoreProduct.Cancellation, -1, false, pActiveUserID);
            return lDone;
        }

        /// <summary>Moves the reservation to the other product (room), its rates charged again when DoRates.</summary>
        public static Structs.ResponseStruct MoveReservationTo(Structs.MoveReservationStruct pMoveResDetails, int pActiveUserID)
        {
            // The bool from moveReservationTo becomes Result, and on failure the response carries
            // a fixed message and caption.
            bool lMoved = moveReservationTo(new BrameviaReservation(pMoveResDetails.ReservationID), pMoveResDetails.ProductID, pMoveResDetails.DoRates);
            return new Structs.ResponseStruct { ID = pMoveResDetails.ReservationID, Result = lMoved, MessageText = lMoved ? "" : "The reservation could not be moved", CaptionText = "Move reservation" };
        }

        /// <summary>Saves the reservation, after its checks when asked, and charges its stay (pDoAutomatedEntries).</summary>
        public static Structs.ResponseStruct Save(BrameviaReservation pRes, int pActiveUserID, bool pDoChecks, bool pDoAutomatedEntries)
        {
            // With pDoChecks, the response of the first failing check is returned as it is, and
            // nothing is saved.
            if (pDoChecks)
            {
                Structs.ResponseStruct lCheck = pRes.DoAllChecks();
                if (!lCheck.Result)
                    return lCheck;
            }
            if (!pRes.save())
                return new Structs.ResponseStruct { ID = pRes.ReservationID, Result = false, MessageText = "The reservation could not be saved", CaptionText = "Reservation" };
            // Charging runs only after save() has succeeded, and it uses the reservation's
            // RateNameID.
            if (pDoAutomatedEntries)
                new BrameviaTransactionGenerate().ChargeReservation(pRes, true, pRes.RateNameID, pActiveUserID, true);
            return new Structs.ResponseStruct { ID = pRes.ReservationID, Result = true };
        }

        /// <summary>The checks before a save: dates in order, the product free for the stay, then the enforced fields.</summary>
        public Structs.ResponseStruct DoAllChecks()
        {
            // Equal arrival and departure dates pass this check.
            if (DateDeparture < DateArrival)
                return new Structs.ResponseStruct { ID = ReservationID, MessageText = "The departure date is before the arrival date", CaptionText = "Reservation" };
            // The availability count is skipped when no product is set; the reservation's own ID
            // is passed along with its dates, 24-hour flag and times.
            if (ProductID > 0 && GarletorCache.ActiveVenue.countReservationsOnProduct(DateArrival, DateDeparture, Is24Hours, StartTime, EndTime, ProductID, ReservationID) > 0)
                return new Structs.ResponseStruct { ID = ReservationID, MessageText = "The product is already booked for these dates", CaptionText = "Reservation" };
            return CheckEnforcedFields();
        }

        /// <summary>A reservation must name its guest and its rate.</summary>
        public Structs.ResponseStruct CheckEnforcedFields()
        {
            // The guest is checked before the rate, and either a rate name or a custom rate
            // satisfies the rate. Example: ContactID 7, RateNameID 0 and CustomRateID 3 give null
            // and Result true; ContactID 0 reports the guest whatever the rate.
            string lMissing = ContactID <= 0 ? "guest" : RateNameID <= 0 && CustomRateID <= 0 ? "rate" : null;
            return new Structs.ResponseStruct { ID = ReservationID, Result = lMissing == null, MessageText = lMissing == null ? "" : "The reservation has no " + lMissing, CaptionText = lMissing == null ? "" : "Reservation" };
        }
    }
}
