/*
 * Loads the unpaid sales-expense transactions that qualify for commission, and pays their
 * commission one transaction at a time. The constructor runs one query and keeps the rows as an
 * array of commTransactions, read through CommissionTransactions. autoPayComms works on a single
 * transaction: it checks the CommissionPaid flag, loads the transaction through
 * BrameviaTransaction, and saves a negated commission expense against it. Only after that save
 * succeeds does it set the original's flag. Each query opens and closes its own OleDb connection
 * and wraps any failure in a new Exception that keeps the cause as its inner exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
//------------------
using JalvaVel;
using TorbeTec;

namespace BelraBex
{
    public class BrameviaCommissionTransactions
    {
        #region ENUM
        /// <summary>
        /// One row of the commission query: getTransactions maps column 0 to mTransactionID through
        /// column 5 to mAmount, and initComm supplies the defaults.
        /// </summary>
        public struct commTransactions
        {
            public int mTransactionID;
            public int mReservationID;
            public DateTime mEffectiveDate;
            public string mAccountName;
            public int mAccountID;
            public decimal mAmount;
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Null when the query returned no rows; otherwise one entry per row, sorted by AccountID,
        /// then ReservationID, then DateEffective. It is filled once by the constructor and not
        /// refreshed.
        /// </summary>
        public commTransactions[] CommissionTransactions
        {
            get
            {
                return mCommissionTransactions;
            }
        }
        #endregion

        #region VARIABLES
        private commTransactions[] mCommissionTransactions = null;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// A pAccID of zero or less loads the qualifying transactions of every account, and a
        /// positive value adds an AccountID filter. Query errors propagate out of the constructor.
        /// </summary>
        public BrameviaCommissionTransactions(int pAccID)
        {
            mCommissionTransactions = getTransactions(pAccID);
        }
        #endregion

        #region METHODS
        /// <summary>
        /// These defaults mark an unfilled entry: IDs of -1, an empty name, the current time and a
        /// zero amount.
        /// </summary>
        public commTransactions initComm()
        {
            commTransactions comm = new commTransactions();
            comm.mTransactionID = -1;
            comm.mReservationID = -1;
            comm.mAccountID = -1;
            comm.mAccountName = "";
            comm.mEffectiveDate = DateTime.Now;
            comm.mAmount = new decimal(0.0);
            return comm;
        }

        /// <summary>
        /// Builds the query by concatenation, reads every row and appends it with addCommTrans, so
        /// the result stays null when nothing matches.
        /// </summary>
        private commTransactions[] getTransactions(int pAccID)
        {
            commTransactions[] myCommTransactions = null;
            commTransactions comm = initComm();
            string strSQLCommand = "";
            //----------------------------

            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            try
            {
                // The base filter keeps expense rows (IsIncome false) of the Sales expense type,
                // and the subquery in column 3 supplies the account name from SdAccounts.
                strSQLCommand = "SELECT SdTransactions.TransactionID,SdTransactions.ReservationID,SdTransactions.AccountID,(SELECT Name FROM SdAccounts WHERE AccountID = SdTransactions.AccountID),SdTransactions.DateEffective,SdTransactions.Amount FROM SdTransactions WHERE SdTransactions.IsIncome=" + SdlDB.SQLBoolean(false);
                strSQLCommand += " AND SdTransactions.ExpenseTypeID=" + (int)BrameviaTransaction.ExpenseTypes.Sales;
                // Requiring CommissionPaid false keeps a transaction already settled by
                // autoPayComms off the list. The clause after this admits two cases. In the first,
                // the agent rate for the reservation's RateNameID has CommDeducted false,
                // Other_AccountID is set and Agent_AccountID is null. In the second, both accounts
                // are set and differ.
                strSQLCommand += " AND SdTransactions.CommissionPaid=" + SdlDB.SQLBoolean(false);
                //Check it has a commission rate
                strSQLCommand += " AND (((SELECT TOP 1 SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions.AccountID AND SdlAgentRates.RateNameID=(SELECT RateNameID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID))=" + SdlDB.SQLBoolean(false) + " AND (SELECT Other_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID) IS NOT NULL AND (SELECT Agent_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID) IS NULL) OR ((SELECT Other_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)<>(SELECT Agent_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID) AND (SELECT Other_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID) IS NOT NULL AND (SELECT Agent_AccountID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID) IS NOT NULL))";
                // Only reservations that are checked out or cancelled qualify.
                strSQLCommand += " AND (((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)=" + (int)BrameviaReservation.Statuses.Checkedout + ") OR ((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)=" + (int)BrameviaReservation.Statuses.Cancelled + "))";
                // Excludes cancelled transactions (Cancel_TransactionID set) and any transaction
                // on an invoice that is not itself cancelled. A transaction whose only invoice was
                // cancelled can therefore appear again.
                strSQLCommand += " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
                if (pAccID > 0)
                {
                    strSQLCommand += " AND SdTransactions.AccountID=" + pAccID;
                }
                // This sort keeps all rows of one account together, then orders them by
                // reservation and effective date.
                strSQLCommand += " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.DateEffective";
                //-------------
                OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                //-----------
                cn.Open();
                OleDbDataReader reader;
                reader = myCommand.ExecuteReader();
                while (reader.Read())
                {
                    comm = initComm();
                    comm.mTransactionID = SdlDB.SQLGetId(reader, 0);
                    comm.mReservationID = SdlDB.SQLGetId(reader, 1);
                    comm.mAccountID = SdlDB.SQLGetId(reader, 2);
                    comm.mAccountName = SdlDB.SQLGetString(reader, 3);
                    // DateEffective is read without a null check, while a null Amount on the next
                    // line becomes zero.
                    comm.mEffectiveDate = reader.GetDateTime(4);
                    comm.mAmount = reader.IsDBNull(5) ? new decimal(0.0) : reader.GetDecimal(5);
                    // The local array passed by ref is replaced by a longer copy each time a row
                    // is added.
                    addCommTrans(comm, ref myCommTransactions);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception excp)
            {
                // Closes the connection before rethrowing, and the original exception is kept as
                // InnerException.
                cn.Close();
                throw new Exception("Could not get commission transactions", excp);
            }
            return myCommTransactions;
        }

        /// <summary>
        /// Appends by allocating a new array one element longer and copying into it. For example, a
        /// length-3 array becomes length 4 with the new item at index 3, and a null array becomes a
        /// one-element array. Callers must pass by ref because the array reference changes.
        /// </summary>
        private void addCommTrans(commTransactions transaction, ref commTransactions[] tranArray)
        {
            commTransactions[] mytranArray = null;
            if (tranArray == null)
            {
                tranArray = new commTransactions[1];
                tranArray[0] = transaction;
            }
            else
            {
                mytranArray = new commTransactions[tranArray.Length + 1];
                for (int i = 0; i < tranArray.Length; i++)
                {
                    mytranArray[i] = tranArray[i];
                }
                mytranArray[tranArray.Length] = transaction;
            }
            if (mytranArray != null)
                tranArray = mytranArray;
        }

        /// <summary>
        /// Pays the commission on one transaction. An ID of zero or less, or one already flagged
        /// CommissionPaid, returns without doing anything.
        /// </summary>
        public void autoPayComms(int transactionID, string referenceText, bool pIsWriteOff)
        {
            if (transactionID <= 0)
                return;
            //---
            if (checkIfCommissionIsPaid(transactionID))
                return;
            BrameviaTransaction pTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
            pTran.load(transactionID);
            if (pTran != null)
            {
                // The original is flagged paid only after the offsetting expense saves, so a
                // failed save leaves it eligible for getTransactions and for a later call.
                if (createCommPayment(pTran, referenceText, pIsWriteOff))
                {
                    pTran.updateCommPaid(true);
                }
            }
        }

        /// <summary>
        /// Reads CommissionPaid for one transaction, and a missing row or a null value both count
        /// as unpaid.
        /// </summary>
        private bool checkIfCommissionIsPaid(int transactionID)
        {
            bool isPaid = false;
            string strSQLCommand = "";
            //---------
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            try
            {
                cn.Open();
                strSQLCommand = "SELECT CommissionPaid FROM SdTransactions WHERE TransactionID=" + transactionID;
                OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                OleDbDataReader reader;
                reader = myCommand.ExecuteReader();
                if (reader.Read())
                {
                    //---
                    isPaid = (!reader.IsDBNull(0) && reader.GetBoolean(0));
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception excp)
            {
                cn.Close();
                throw new Exception("Could not update the transaction amounts", excp);
            }

            return isPaid;
        }

        /// <summary>
        /// Creates an expense that mirrors the source transaction with every amount negated; for
        /// example, Amount 120 and Tax1 12 become -120 and -12, while tax IDs are copied unchanged.
        /// The write-off flag selects Commission_Adjustment instead of Commission. The new row is
        /// already marked CommissionPaid and points back through CommTransID. It is dated today at
        /// midnight and saved under the source's account, reservation, product and payment type,
        /// and saveNew's result is returned.
        /// </summary>
        private bool createCommPayment(BrameviaTransaction tran, string refTxt, bool pIsWriteOff)
        {
            bool created = false;
            BrameviaTransaction expenseTran = new BrameviaTransaction(BrameviaTransaction.TransactionTypes.Expense);
            //---
            if(pIsWriteOff)
                expenseTran.ExpenseTypeID = (int)BrameviaTransaction.ExpenseTypes.Commission_Adjustment;
            else
                expenseTran.ExpenseTypeID = (int)BrameviaTransaction.ExpenseTypes.Commission;
            //---
            expenseTran.CommissionPaid = true;
            expenseTran.Amount = tran.Amount * -1;
            expenseTran.Tax1 = tran.Tax1 * -1;
            expenseTran.Tax1ID = tran.Tax1ID;
            expenseTran.Tax2 = tran.Tax2 * -1;
            expenseTran.Tax2ID = tran.Tax2ID;
            expenseTran.Tax3 = tran.Tax3 * -1;
            expenseTran.Tax3ID = tran.Tax3ID;
            expenseTran.Tax4 = tran.Tax4 * -1;
            expenseTran.Tax4ID = tran.Tax4ID;
            expenseTran.Tax5 = tran.Tax5 * -1;
            expenseTran.Tax5ID = tran.Tax5ID;
            expenseTran.CommTransID = tran.TransactionID;
            expenseTran.DateEffective = System.DateTime.Now.Date;
            expenseTran.Comments = refTxt;
            //--------------------------------
            created = expenseTran.saveNew(tran.AccountID, tran.ReservationID, tran.ProductID, tran.PaymentTypeID, false);

            return created;
        }

        /// <summary>
        /// Same grow-by-one copy as addCommTrans, for BrameviaTransaction arrays.
        /// </summary>
        private void addTran(BrameviaTransaction tran, ref BrameviaTransaction[] tranArr)
        {
            BrameviaTransaction[] tranArrTmp = null;
            if (tranArr == null)
            {
                tranArr = new BrameviaTransaction[1];
                tranArr[0] = tran;
            }
            else
            {
                tranArrTmp = new BrameviaTransaction[tranArr.Length + 1];
                for (int i = 0; i < tranArr.Length; i++)
                {
                    tranArrTmp[i] = tranArr[i];
                }
                tranArrTmp[tranArr.Length] = tran;
            }
            // tranArrTmp stays null in the branch that built a one-element array, so only the
            // growth branch replaces the reference.
            if (tranArrTmp != null)
                tranArr = tranArrTmp;
        }
        #endregion
    }
}
