/*
 * Transaction operations behind server actions: saving a single sale, recharging a group,
 * splitting, reallocating, booking internet card payments and charging products over a date range.
 * Most of them build a BrameviaTransaction and hand it to SaveNew with an account, reservation,
 * product and payment ID. They pass -1 for the part not used: a product charge passes -1 as
 * payment and a card payment passes -1 as product. Batch methods stop at the first failing item,
 * and items already written stay in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// The transaction calls of WEBHOST's actions.
    /// </summary>
    public partial class BrameviaTransaction
    {
        /// <summary>
        /// Saves pTran as a new sale on the account/reservation and hands it back with its new IDs.
        /// </summary>
        public static BrameviaTransaction SaveNewTransaction(BrameviaTransaction pTran, int pAccountID, int pResID, int pProductID, int pPaymentID, bool pIsCashSale, int pActiveUserID)
        {
            // The bool from SaveNew is not passed on; the caller gets back the same object it
            // gave, as SaveNew left it.
            pTran.SaveNew(pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID);
            return pTran;
        }

        /// <summary>
        /// Sets whether a group's charges go to its master reservation, and charges the group again that way.
        /// </summary>
        public static void ChangeGroupAllocation(int pGroupResID, bool pChargeMaster, int pActiveUserID)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                // The flag is written first and its row count is not checked. The group is then
                // built from its ID and charged again from its arrival date with the new setting.
                lDb.CreateCommand("UPDATE SdReservations SET ChargeMaster=@ChargeMaster WHERE ReservationID=@ReservationID");
                lDb.AddParameter("@ChargeMaster", DbType.Boolean, pChargeMaster, ParameterDirection.Input);
                lDb.AddParameter("@ReservationID", DbType.Int32, pGroupResID, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
            BrameviaReservation lGroup = new BrameviaReservation(pGroupResID);
            new BrameviaTransactionGenerate().ChargeGroupReservations(lGroup, pChargeMaster, pActiveUserID, lGroup.DateArrival);
        }

        /// <summary>Splits each transaction: a copy holding the percentage goes to the other contact or account.</summary>
        public static bool SplitBillingAccountTransactions(Structs.SplitTransData pData, int pActiveUserID)
        {
            // A null ID list counts as empty and returns true.
            foreach (int lTranID in pData.TransactionIDs ?? new List<int>())
            {
                BrameviaTransaction lTran = new BrameviaTransaction(TransactionTypes.Income);
                // Each transaction is loaded fresh; a failed load or split returns false at once,
                // and earlier splits stay done.
                if (!lTran.load(lTranID) || !lTran.split(pData.Percentage, pData.ContactID, pData.AccountID, pData.Quantity, pData.DateArrival, pData.DateDeparture))
                    return false;
            }
            return true;
        }

        /// <summary>Moves the transactions to the billing account and its reservation; pOrigionalReservationID stays their original one.</summary>
        public static bool ReAllocateTransactionsToBillingAccount(Structs.ReAllocateTransData pData, int pOrigionalReservationID, int pActiveUserID)
        {
            // One handler serves every update in the loop.
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                foreach (int lTranID in pData.TransactionIDs ?? new List<int>())
                {
                    lDb.CreateCommand("UPDATE SdTransactions SET AccountID=@AccountID,ReservationID=@ReservationID,TransferedFrom_ReservationID=@Original,Change_UserID=@UserID,DateChanged=@Now WHERE TransactionID=@TransactionID");
                    // IDs of zero or less are written as NULL; for example, ReservationID 0
                    // detaches the transaction from any reservation while it still moves to the
                    // account.
                    lDb.AddParameter("@AccountID", DbType.Int32, pData.AccountID > 0 ? (object)pData.AccountID : DBNull.Value, ParameterDirection.Input);
                    lDb.AddParameter("@ReservationID", DbType.Int32, pData.ReservationID > 0 ? (object)pData.ReservationID : DBNull.Value, ParameterDirection.Input);
                    lDb.AddParameter("@Original", DbType.Int32, pOrigionalReservationID > 0 ? (object)pOrigionalReservationID : DBNull.Value, ParameterDirection.Input);
                    lDb.AddParameter("@UserID", DbType.Int32, pActiveUserID, ParameterDirection.Input);
                    lDb.AddParameter("@Now", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lDb.AddParameter("@TransactionID", DbType.Int32, lTranID, ParameterDirection.Input);
                    // An ID that matches no row stops the loop and returns false; the rows updated
                    // before it stay moved.
                    if (lDb.ExecuteNonQuery() <= 0)
                        return false;
                }
            return true;
        }

        /// <summary>Books a card payment made on the internet as a payment on the reservation.</summary>
        public static bool SaveInternetCCTransaction(Structs.IXVIZOBankingTransaction pTran)
        {
            // BankDate takes the same date as DateEffective, and the bank reference goes into
            // Comments.
            BrameviaTransaction lTran = new BrameviaTransaction(TransactionTypes.Income) { Amount = pTran.Amount, Comments = pTran.Reference, DateEffective = pTran.DateEffective, BankDate = pTran.DateEffective };
            // No product is passed (-1); the payment type is what SaveNew receives for this
            // booking.
            return lTran.SaveNew(pTran.AccountID, pTran.ReservationID, -1, pTran.PaymentTypeID, false, pTran.UserID);
        }

        /// <summary>Charges each item to the account (once a day from DateFrom to DateTo with pRepeatCharges).</summary>
        public static Structs.ResponseStruct SaveChargeProductTransactions(List<Structs.ChargeProductTransStruct> pChargeItems, int pAccountID, int pContactID, string pTerminalNo, bool pRepeatCharges, int pActiveUserID)
        {
            // A null item list charges nothing and succeeds. The first day is always charged, even
            // when DateTo is before DateFrom, and with pRepeatCharges further days run up to but
            // not including DateTo. Example: DateFrom the 1st and DateTo the 4th charge the 1st,
            // 2nd and 3rd with repeats, or only the 1st without.
            foreach (Structs.ChargeProductTransStruct lItem in pChargeItems ?? new List<Structs.ChargeProductTransStruct>())
                for (DateTime lDate = lItem.DateFrom.Date; lDate == lItem.DateFrom.Date || (pRepeatCharges && lDate < lItem.DateTo.Date); lDate = lDate.AddDays(1))
                {
                    // Amount is UnitPrice times Quantity, so 2 at 45.00 gives 90.00; the terminal
                    // number string goes into TerminalID.
                    BrameviaTransaction lTran = new BrameviaTransaction(TransactionTypes.Income)
                    { Quantity = lItem.Quantity, UnitPrice = lItem.UnitPrice, Amount = lItem.UnitPrice * lItem.Quantity, DateEffective = lDate, Comments = lItem.Comments, ContactID = pContactID, TerminalID = pTerminalNo };
                    // The first failing save returns that product's ID with a message; charges
                    // already saved, from earlier items or days, remain.
                    if (!lTran.SaveNew(pAccountID, lItem.ReservationID, lItem.ProductID, -1, false, pActiveUserID))
                        return new Structs.ResponseStruct { ID = lItem.ProductID, Result = false, MessageText = "Could not charge product " + lItem.ProductID, CaptionText = "Charge" };
                }
            return new Structs.ResponseStruct { Result = true };
        }
    }
}
