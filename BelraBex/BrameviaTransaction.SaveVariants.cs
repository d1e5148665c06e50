using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using Utils = SBase.Utils;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using System.Dynamic;

namespace BelraBex {
    public partial class BrameviaTransaction {

        public bool SaveNew(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID) {
            // A plain sale: not a reversal, transfer or refund, with the original reservation
            // taken from the current field.
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, false, false, false, pActiveUserID);
        }

        public bool SaveCRSInterface(int pOriginalReserID) {
            // A missing user (zero or negative) falls back to the venue interface user, so
            // interface saves always carry a user ID.
            if (mUserID <= 0) {
                mUserID = SdlCache.ActiveVenue.InterfaceUserID;
            }
            // Saves from the current fields rather than from parameters, so the account,
            // reservation, product and payment must be set before calling; the original
            // reservation is the one passed in, not the current field.
            return saveTranQuote(false, DateTime.Now, mAccountID, mReservationID, pOriginalReserID, mProductID, mPaymentTypeID, false, false, false, false, mUserID, false, false);
        }

        public bool saveInterface(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale) {
            // Passing -1 for the expense type and levy clears any values set earlier on this
            // object, because the overload below writes them into the fields.
            return saveInterface(pAccID, pResID, pProdID, -1, pPayID, -1, isCashSale, SdlCache.ActiveVenue.InterfaceUserID);
        }

        public bool saveInterface(int pAccID, int pResID, int pProdID, int pExpID, int pPayID, int pLevyID, bool isCashSale, int pUserID) {
            if (pUserID <= 0) {
                pUserID = SdlCache.ActiveVenue.InterfaceUserID;
            }
            // The expense type and levy go into the fields before the save, because saveTranQuote
            // takes them from the object and not from its parameters.
            mExpenseTypeID = pExpID;
            mLevyID = pLevyID;
            // The reservation is also passed as the original reservation, and levies are not
            // excluded.
            return saveTranQuote(false, DateTime.Now, pAccID, pResID, pResID, pProdID, pPayID, isCashSale, false, false, false, pUserID, false, true);
        }

        public bool SaveNewRefund(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID) {
            // Same as SaveNew except the refund flag is set.
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, false, false, true, pActiveUserID);
        }

        public static bool MarkESDExported(List<int> pTransactionIDs) {
            string sqlComm = string.Empty;
            try {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler()) {
                    // There is no transaction around the loop, so if one update fails, the rows
                    // already updated stay marked as exported.
                    foreach (int ID in pTransactionIDs) {
                        // Each ID gets its own UPDATE on the same connection, so an empty list
                        // does nothing and still returns true, and a duplicate ID only sets the
                        // flag again.
                        sqlComm = "UPDATE SdTransactions SET ESDExported=" + DatabaseHandler.SQLBoolean(true) + " WHERE SdTransactions.TransactionID=" + Utils.SQLSetIdStr(ID);
                        db.CreateCommand(sqlComm, null);
                        db.ExecuteNonQuery();
                    }
                }
            } catch (Exception Ex) {
                Utils.WriteLog(Ex, Utils.LogType.DBCommError);
                // The failure is logged and then rethrown, so the method only ever returns true;
                // callers must catch the exception to detect a failed update.
                throw new Exception("Could not update ESDExported", Ex);
            }
            return true;
        }

        /// <summary>
        /// Returns product transactions not yet exported to the fiscal device for one reservation
        /// or a whole group, in a fixed order; an empty list means nothing is outstanding.
        /// </summary>
        public static List<BrameviaTransaction> GetOutStandingESDTrans(int pResID, bool pIsGroup, bool pForceSingleRes) {
            string resIDFilterStr = "";
            if (pIsGroup) {
                // For a group, pResID is the group reservation and every member reservation whose
                // Group_ReservationID matches is included; the forced single reservation flag has
                // no effect on this path.
                resIDFilterStr = @" INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Group_ReservationID=" + pResID.ToString() + " AND SdTransactions.ProductTypeType=" + ((int)Enums.ProductTypeTypes.Product).ToString() + " AND SdTransactions.ESDExported=" + DatabaseHandler.SQLBoolean(false);
            } else {
                // Only product rows that have not been cancelled and not yet exported qualify, so
                // a row drops out of this list once MarkESDExported has set its flag.
                resIDFilterStr = " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ESDExported=" + DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.ProductTypeType=" + ((int)Enums.ProductTypeTypes.Product).ToString();
                if (pForceSingleRes) {
                    // With a forced single reservation, a row transferred out of this reservation
                    // counts for it, and a row transferred in from another reservation does not;
                    // rows never transferred match on ReservationID alone.
                    resIDFilterStr = resIDFilterStr + " AND ((SdTransactions.TransferedFrom_ReservationID IS NULL AND SdTransactions.ReservationID=" + pResID.ToString() + ") OR (SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.TransferedFrom_ReservationID=" + pResID.ToString() + "))";
                } else {
                    resIDFilterStr = resIDFilterStr + " AND SdTransactions.ReservationID=" + pResID.ToString();
                }
            }
            // The order groups rows by reservation, then account, and within each account puts
            // product, levy, payment and expense rows with higher IDs first, then by effective
            // date, so callers that walk the list see related lines together.
            string orderbyStr = "ORDER BY SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ProductID DESC,SdTransactions.LevyID DESC,SdTransactions.PaymentTypeID DESC,SdTransactions.ExpenseTypeID DESC,SdTransactions.DateEffective";
            return new BrameviaTransaction().LoadTransactions(resIDFilterStr, orderbyStr, 0);
        }

        public bool SaveNewCreditNoteTransactions(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID) {
            // Credit notes are saved through the reversal flag, not the refund flag.
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, true, false, false, pActiveUserID);
        }

        private bool doPrivateSave(int pAccntID, int pReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID, bool pCheckNegative = true) {
            // Stamps the transaction with the current time; the overload below takes a capture
            // date instead.
            return doSave(DateTime.Now, pAccntID, pReserID, mOriginalReservationID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, pCheckNegative);
        }

        private bool doPrivateSave(int pAccntID, int pReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID, DateTime pCaptureDate, bool pCheckNegative = true) {
            return doSave(pCaptureDate, pAccntID, pReserID, mOriginalReservationID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, pCheckNegative);
        }

        public bool SaveExcludeLevy(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID) {
            // Same as Create but with levies excluded and the negative check on.
            return saveTranQuote(false, DateTime.Now, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, true, true);
        }

        /// <summary>
        /// This function basically allows all the functionality that comes customised as a plugin, like the NB40 or FCBB plugins. This basically is needed when a new payment/product is created and
        /// we still want it to, for example, show up on the reports that the plugin changes. This function exposes all these overrides and allows the call to specify some of these
        /// parameters that will override the behaviour normally defined in the injected plugins.
        /// </summary>
        /// <param name="pAccntID">Accountid</param>
        /// <param name="pReserID">Reservation ID</param>
        /// <param name="pOriginalReserID">If the reservation was migrated in an X-RES/system allocation transspors, the originalreservationid can be used to reverse this.</param>
        /// <param name="pProductID">The productid.</param>
        /// <param name="pPaymentID">The paymenttypeid.</param>
        /// <param name="isaCashSale">If this transaction is a cashsale.</param>
        /// <param name="isaReversal">If this transaction is a reversal.</param>
        /// <param name="isaTransfer">If this transaction is a transfer.</param>
        /// <param name="isRefund">If this transaction is a refund</param>
        /// <param name="pActiveUserID">The userid.</param>
        public bool Create(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID) {
            // Uses the current time, keeps levies and the negative check on.
            return doSave(DateTime.Now, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID);
        }

        /// <summary>
        /// This function basically allows all the functionality that comes customised as a plugin, like the NB40 or FCBB plugins. This basically is needed when a new payment/product is created and
        /// we still want it to, for example, show up on the reports that the plugin changes. This function exposes all these overrides and allows the call to specify some of these
        /// parameters that will override the behaviour normally defined in the injected plugins.
        /// </summary>
        /// <param name="pAccntID">Accountid</param>
        /// <param name="pReserID">Reservation ID</param>
        /// <param name="pOriginalReserID">If the reservation was migrated in an X-RES/system allocation transspors, the originalreservationid can be used to reverse this.</param>
        /// <param name="pProductID">The productid.</param>
        /// <param name="pPaymentID">The paymenttypeid.</param>
        /// <param name="isaCashSale">If this transaction is a cashsale.</param>
        /// <param name="isaReversal">If this transaction is a reversal.</param>
        /// <param name="isaTransfer">If this transaction is a transfer.</param>
        /// <param name="isRefund">If this transaction is a refund</param>
        /// <param name="pActiveUserID">The userid.</param>
        public bool CreateFromEdit(int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID, bool pExcludeLevies) {
            // The flag is set only for the duration of this save and then cleared; if doSave
            // throws, it is left set on this object.
            mSaveIsCreateFromEdit = true;
            // Reuses the existing created date so the edited transaction keeps its original date
            // instead of taking the current time.
            bool vResult = doSave(mDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, true, pExcludeLevies);
            mSaveIsCreateFromEdit = false;
            return vResult;
        }

        /// <summary>
        /// This function allows the creation of transactions when you have a specific captured date.
        /// It currently uses the same save path as the SaveNew function so basically follows the same rules, but you can specify the datecreated of the transaction, specifically usefull for the NB40 use cases.
        /// </summary>
        /// <param name="pDateCreated">The datecreated of the transaction.</param>
        /// <param name="pAccID">Accountid.</param>
        /// <param name="pResID">Reservation ID.</param>
        /// <param name="pProdID">The productid.</param>
        /// <param name="pPayID">The paymenttypeid.</param>
        /// <param name="isCashSale">If this transaction is a cashsale.</param>
        /// <param name="pActiveUserID">The userid.</param>
        public bool InsertNew(DateTime pDateCreated, int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID) {
            // The reservation is also used as the original reservation, so this path does not
            // carry a migrated original.
            return doSave(pDateCreated, pAccID, pResID, pResID, pProdID, pPayID, isCashSale, false, false, false, pActiveUserID);
        }

        /// <summary>
        /// This specialised variant of the Create function basically inserts a transaction in the database with the flags IsQuote=true and IsPreDeposit=true.
        /// These parameters make sure that some normal behaviours do not occur, which include; No levies added and transactions not updating the outstanding balances of the reservations.
        /// It has an interface variant; InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pOriginalReserID, int pUserID).
        /// </summary>
        /// <param name="pDateCreated">The datecreated of the transaction.</param>
        /// <param name="pAccID">Accountid.</param>
        /// <param name="pResID">Reservation ID.</param>
        /// <param name="pActiveUserID">The userid.</param>
        /// <remarks>It has an interface variant; InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pOriginalReserID, int pUserID).
        /// This function should be used when you need to do a transaction that is just a "quote" like transaction were you want the transaction on the database,
        /// but not affect any of the reservation/levy/folio calculations.</remarks>
        public bool InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pActiveUserID) {
            // The product and payment type come from the current fields, as does the original
            // reservation in this overload.
            return saveTranQuote(true, pDateCreated, pAccID, pResID, mOriginalReservationID, mProductID, mPaymentTypeID, false, false, false, false, pActiveUserID, false, true);
        }

        /// <summary>
        /// This specialised variant of the Create function basically inserts a transaction in the database with the flags IsQuote=true and IsPreDeposit=true.
        /// These parameters make sure that some normal behaviours do not occur, which include; No levies added and transactions not updating the outstanding balances of the reservations.
        /// It has an interface variant; InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pOriginalReserID, int pUserID).
        /// </summary>
        /// <param name="pDateCreated">The datecreated of the transaction.</param>
        /// <param name="pAccID">Accountid.</param>
        /// <param name="pResID">Reservation ID.</param>
        /// <param name="pOriginalReserID">If the reservation was migrated in an X-RES/system allocation transspors, the originalreservationid can be used to reverse this.</param>
        /// <param name="pActiveUserID">The userid.</param>
        /// <remarks>This function should be used when you need to do a transaction that is just a "quote" like transaction were you want the transaction on the database,
        /// but not affect any of the reservation/levy/folio calculations.</remarks>
        public bool InsertQuote(DateTime pDateCreated, int pAccID, int pResID, int pOriginalReserID, int pActiveUserID) {
            // Like the overload above, but the caller supplies the original reservation.
            return saveTranQuote(true, pDateCreated, pAccID, pResID, pOriginalReserID, mProductID, mPaymentTypeID, false, false, false, false, pActiveUserID, false, true);
        }

        /// <summary>
        /// This is the actual master/private function behind the doPrivateSave wrappers. This basically boils down to a call to "saveTranQuote" with some extra parameters specified.
        /// 
        /// The reason for using the two wrapper functions and not calling saveTranQuote directly because of legacy, the reason being that there are a lot of places where this trans object
        /// is created and none of these places were "current" at the time the IsQuote functionality was added, which meant not all places could be checked for the correct behaviour as a
        /// defaulted-behaviour change would have resulted in unwanted changes in some areas of the code-base.
        /// 
        /// The functionality of this returns a true/false value depending on if the save actually succeed. This function will raise all the normal event handlers, for example
        /// CaptureTransactionHandlers, Transaction PreSave and PostSave handlers, etc.
        /// </summary>
        /// <param name="pDateCreated">The datecreated of the transaction.</param>
        /// <param name="pAccntID">Accountid</param>
        /// <param name="pReserID">Reservation ID</param>
        /// <param name="pOriginalReserID">If the reservation was migrated in an X-RES/system allocation transspors, the originalreservationid can be used to reverse this.</param>
        /// <param name="pProductID">The productid.</param>
        /// <param name="pPaymentID">The paymenttypeid.</param>
        /// <param name="isaCashSale">If this transaction is a cashsale.</param>
        /// <param name="isaReversal">If this transaction is a reversal.</param>
        /// <param name="isaTransfer">If this transaction is a transfer.</param>
        /// <param name="isRefund">If this transaction is a refund</param>
        /// <param name="pActiveUserID">The userid.</param>
        /// <param name="pExcludeLevies">Exclude all levy logic from the postsave/presave eventhandlers that would normally be created.</param>
        private bool doSave(DateTime pDateCreated, int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pActiveUserID, bool pCheckNegative = true,
                            bool pExcludeLevies = false) {
            // The quote flag is always false here; only InsertQuote, SaveTipTran and direct
            // saveTranQuote calls can save a quote.
            return saveTranQuote(false, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pActiveUserID, pExcludeLevies, pCheckNegative);
        }

        /// <summary>
        /// Helper function used for tip transactions, which saves the transaction with levies included and the negative check enabled.
        /// </summary>
        /// <param name="pIsQuote">If this transaction is a quote.</param>
        /// <param name="pDateCreated">The dateoccurred.</param>
        /// <param name="pAccntID">The existing accountid.</param>
        /// <param name="pReserID">The reservation id.</param>
        /// <param name="pOriginalReserID">The original reservation id, used when reservations have been merged.</param>
        /// <param name="pProductID">The product id.</param>
        /// <param name="pPaymentID">The payment id.</param>
        /// <param name="isaCashSale">Is this a cash sales transaction.</param>
        /// <param name="isaReversal">Is this a reversing transaction.</param>
        /// <param name="isaTransfer">Is this a transferring transaction.</param>
        /// <param name="isRefund">Is this a refunding transaction.</param>
        /// <param name="pUserID">The active userid.</param>
        public bool SaveTipTran(bool pIsQuote, DateTime pDateCreated, int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pUserID) {
            // Levies are always included and the negative check is always on, whatever the other
            // flags are.
            return saveTranQuote(pIsQuote, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pUserID, false, true);
        }
    }
}
