/*
 * Reads, for one agent account, how many active reservations sit in each of four statuses and what
 * the agent's uncancelled transactions on them add up to. The constructor hands the id to
 * initialise, which calls load for a positive id. load fills the four status summaries in turn.
 * Each summary starts from initFunc and takes a count and a sum from the database. So each status
 * costs two queries, and a failure in any of them is wrapped and thrown back to the caller.
 */
using System;
using System.Data;
using System.Data.OleDb;
//----------------------
using JalvaVel;

namespace BelraBex
{
    /// <summary>
    /// Holds, for one agent account, the count and transaction total of active reservations in each
    /// of four statuses.
    /// </summary>
    public class BrameviaDebtors
    {
        #region VARIABLES
        /// <summary>
        /// Setting this does not reload the figures; call initialise instead.
        /// </summary>
        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }
        /// <summary>
        /// The only constructor always overwrites this through initialise, so -1 is never seen once
        /// an instance exists.
        /// </summary>
        private int mAccountID = -1;
        /// <summary>
        /// Function is a struct, so the properties below return copies; changing a returned value's
        /// fields leaves these fields unchanged.
        /// </summary>
        private Function mInhouseRes;
        private Function mProvisionalRes;
        private Function mConfirmedRes;
        private Function mActiveoutRes;
        #endregion

        #region ENUM
        /// <summary>
        /// Debtor and GuestDebtor have no counterpart in functions; only the four reservation
        /// entries map across.
        /// </summary>
        public enum debtTypes
        {
            Unspecified = 0,
            Debtor = 1,
            GuestDebtor = 2,
            ProvisionalRes = 3,
            ConfirmedRes = 4,
            InhouseRes = 5,
            ActiveOutRes = 6,
        }
        #endregion

        #region PROPERTIES
        public Function InhouseRes
        {
            get { return mInhouseRes; }
        }

        public Function ProvisionalRes
        {
            get { return mProvisionalRes; }
        }

        public Function ConfirmedRes
        {
            get { return mConfirmedRes; }
        }

        public Function ActiveoutRes
        {
            get { return mActiveoutRes; }
        }
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Construction with a positive id runs the database queries at once. A query failure
        /// therefore surfaces as an exception from the constructor.
        /// </summary>
        public BrameviaDebtors(int accountID)
        {
            initialise(accountID);
        }
        #endregion

        #region METHODS
        /// <summary>
        /// For an account of zero or less the four summaries are left at default values, with an
        /// empty description and zero counts.
        /// </summary>
        public void initialise(int accountID)
        {
            mAccountID = accountID;
            // With zero or a negative id nothing is read, so the summaries keep whatever they held
            // before.
            if (accountID > 0)
                load(accountID);
        }

        /// <summary>
        /// Gives the starting values that each status method then overwrites. A summary shows zero
        /// count and amount only when the queries return zero or NULL.
        /// </summary>
        private Function initFunc()
        {
            Function func = new Function();
            func.mFunction = functions.Unspecified;
            func.mDescription = "";
            func.mCount = 0;
            func.mAmount = new decimal(0);
            return func;
        }

        /// <summary>
        /// Not called by any shown code in this class.
        /// </summary>
        private Reservations initRes()
        {
            Reservations res = new Reservations();
            res.mReservationID = -1;
            res.mGuestName = "";
            res.mProductDetails = "";
            res.mArrival = DateTime.Now;
            res.mDeparture = DateTime.Now;
            res.mAmount = new decimal(0);
            return res;
        }

        /// <summary>
        /// Runs eight queries, one count and one sum for each status, each on its own connection.
        /// </summary>
        private void load(int accountID)
        {
            // Repeats initialise's guard so load can be called directly without querying for an
            // invalid account.
            if (accountID <= 0)
                return;
            //---
            mInhouseRes = inhouse(accountID);
            mConfirmedRes = confirmed(accountID);
            mProvisionalRes = provisional(accountID);
            mActiveoutRes = activeout(accountID);
        }

        /// <summary>
        /// Inhouse is counted from reservations whose status is Checkedin.
        /// </summary>
        private Function inhouse(int accountID)
        {
            Function func = initFunc();
            func.mFunction = functions.Inhouse;
            func.mDescription = "Inhouse Reservations";
            func.mCount = getCount(accountID, functions.Inhouse);
            func.mAmount = getAmount(accountID, functions.Inhouse);
            return func;
        }

        private Function confirmed(int accountID)
        {
            Function func = initFunc();
            func.mFunction = functions.Confirmed;
            func.mDescription = "Confirmed Reservations";
            func.mCount = getCount(accountID, functions.Confirmed);
            func.mAmount = getAmount(accountID, functions.Confirmed);
            return func;
        }
        
        private Function provisional(int accountID)
        {
            Function func = initFunc();
            func.mFunction = functions.Provisional;
            func.mDescription = "Provisional Reservations";
            func.mCount = getCount(accountID, functions.Provisional);
            func.mAmount = getAmount(accountID, functions.Provisional);
            return func;
        }

        /// <summary>
        /// Active out is counted from reservations whose status is Checkedout but which are still
        /// flagged active.
        /// </summary>
        private Function activeout(int accountID)
        {
            Function func = initFunc();
            func.mFunction = functions.Activeout;
            func.mDescription = "Active Out Reservations";
            func.mCount = getCount(accountID, functions.Activeout);
            func.mAmount = getAmount(accountID, functions.Activeout);
            return func;
        }

        /// <summary>
        /// An unknown functionType leaves the SQL empty, and executing it then throws. COUNT
        /// DISTINCT guards against duplicate reservation ids, though this single-table query has
        /// none.
        /// </summary>
        private int getCount(int accountID, functions functionType)
        {
            int counted = 0;
            OleDbCommand command;
            OleDbDataReader reader;
            string strSQLCommand = "";
            // The connection is created before the SQL is chosen but opened only inside the try,
            // so the catch can always close it.
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            //-----------------
            switch (functionType)
            {
                case functions.Inhouse:
                    // The status is cast to its integer value and the account id is an int, so
                    // every part joined into the text is a number or SQLBoolean's literal for
                    // true.
                    strSQLCommand = "SELECT COUNT(DISTINCT SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Checkedin + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.Agent_AccountID=" + accountID;
                    break;
                case functions.Provisional:
                    strSQLCommand = "SELECT COUNT(DISTINCT SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Provisional + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.Agent_AccountID=" + accountID;
                    break;
                case functions.Confirmed:
                    strSQLCommand = "SELECT COUNT(DISTINCT SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Confirmed + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.Agent_AccountID=" + accountID;
                    break;
                case functions.Activeout:
                    strSQLCommand = "SELECT COUNT(DISTINCT SdReservations.ReservationID) FROM SdReservations WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Checkedout + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.Agent_AccountID=" + accountID;
                    break; 
            }
            try
            {
                command = new OleDbCommand(strSQLCommand, cn);
                cn.Open();
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // Reads the count as Int32; this relies on the provider returning an Int32 for
                    // COUNT.
                    counted = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                }
                // The reader is closed before its connection, as OleDb needs when a connection is
                // shared.
                reader.Close();
                cn.Close();
            }
            catch (Exception excp)
            {
                // The connection is closed before rethrowing; the provider's exception is kept as
                // the InnerException.
                cn.Close();
                throw new Exception("Gould not do count", excp);
            }
            return counted;
        }

        /// <summary>
        /// Sums only the agent's own transactions on the agent's reservations, leaving out
        /// cancelled ones. The sum includes negative rows, so payments reduce the total. No
        /// matching rows gives a NULL sum, which is read as zero.
        /// </summary>
        private decimal getAmount(int accountID, functions functionType)
        {
            decimal sumup = new decimal(0);
            OleDbCommand command;
            OleDbDataReader reader;
            string strSQLCommand = "";
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            //-----------------
            switch (functionType)
            {
                case functions.Inhouse:
                    // The inner join drops reservations that have no transactions. The second
                    // account test keeps out transactions on the agent's reservations that were
                    // posted to any other account.
                    strSQLCommand = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Checkedin + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Agent_AccountID=" + accountID + " AND SdTransactions.AccountID=" + accountID;
                    break;
                case functions.Provisional:
                    strSQLCommand = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Provisional + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Agent_AccountID=" + accountID + " AND SdTransactions.AccountID=" + accountID;
                    break;
                case functions.Confirmed:
                    strSQLCommand = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Confirmed + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Agent_AccountID=" + accountID + " AND SdTransactions.AccountID=" + accountID;
                    break;
                case functions.Activeout:
                    strSQLCommand = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdReservations.ReservationStatusID=" + (int)BrameviaReservation.Statuses.Checkedout + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.Agent_AccountID=" + accountID + " AND SdTransactions.AccountID=" + accountID;
                    break; 
            }
            try
            {
                command = new OleDbCommand(strSQLCommand, cn);
                cn.Open();
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // GetDecimal expects the provider to return SUM of Amount as a decimal.
                    sumup = reader.IsDBNull(0) ? new decimal(0) : reader.GetDecimal(0);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception excp)
            {
                // Same cleanup as getCount: close, then wrap the original exception.
                cn.Close();
                throw new Exception("Gould not do count", excp);
            }
            return sumup;
        }
        #endregion

        #region ENUMS
        /// <summary>
        /// One status summary: which status, its label, the reservation count and the transaction
        /// total.
        /// </summary>
        public struct Function
        {
            public functions mFunction;
            public string mDescription;
            public int mCount;
            public decimal mAmount;
        }

        /// <summary>
        /// The values begin at 2 and match the InhouseRes through ActiveOutRes entries of debtTypes
        /// minus three. Code that maps between the two enums depends on this fixed offset.
        /// </summary>
        public enum functions
        {
            Unspecified = 0,
            Inhouse = 2,
            Provisional = 3,
            Confirmed = 4,
            Activeout = 5,
        }

        /// <summary>
        /// Only built by initRes, with id -1 and both dates set to the current time.
        /// </summary>
        public struct Reservations
        {
            public int mReservationID;
            public string mGuestName;
            public string mProductDetails;
            public DateTime mArrival;
            public DateTime mDeparture;
            public decimal mAmount;
        }
        #endregion

    }
}
