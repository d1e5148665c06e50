using System;
using JalvaVel;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace BelraBex
{
    /// <summary>
    /// This class represents a record in the SdBankPayments table.
    /// </summary>
    public class BrameviaBankPayments
    {


        #region constructor
        public BrameviaBankPayments()
        {
            // initialise variables to default values
            this.mBankPaymentID = -1;
            // mPaymentTypeID is not set here and stays 0; save() writes a fixed type instead of
            // this field.
            this.mDeclineReason = String.Empty;
            this.mVenueID = SdlVenues.ActiveVenueID;
            this.mPaymentDate = DateTime.Now;
            this.mTransactionID = -1;
            this.mAmount = 0.0M;
        }
        #endregion

        #region member variables
        int mBankPaymentID;
        string mDeclineReason;
        int mVenueID;
        DateTime mPaymentDate;
        int mTransactionID;
        int mPaymentTypeID;
        decimal mAmount;

        #endregion

        #region public properties

        /// <summary>
        /// Property that sets and gets the BankPaymentID for a record saved into the SdBankPayments table.
        /// </summary>
        public int BankPaymentID
        {
            get { return mBankPaymentID; }
            set { mBankPaymentID = value; }
        }

        public string DeclineReason
        {
            get { return mDeclineReason; }
            set { mDeclineReason = value; }
        }

        public int VenueID
        {
            get { return mVenueID; }
        }

        public DateTime PaymentDate
        {
            get { return mPaymentDate; }
            set { mPaymentDate = value; }
        }

        public int TransactionID
        {
            get { return mTransactionID; }
            set { mTransactionID = value; }
        }

        public int PaymentTypeID
        {
            get { return mPaymentTypeID; }
            set { mPaymentTypeID = value; }
        }

        public decimal Amount
        {
            get { return mAmount; }
            set { mAmount = value; }
        }
        #endregion

        #region general data access methods

        /// <summary>
        /// Save the bank payment info in a database table
        /// </summary>
        public bool save(SdlBankTerminals.BankswitchType type)
        {
            bool valid = false;
            string query;
            OleDbCommand command;
            OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();

            // The ID must come from getNewPaymentID() or randomRefNumber() first; without one,
            // nothing is saved and false is returned.
            if (mBankPaymentID <= 0) return valid;
            try
            {
                //create query according to the type of bank payment 
                query = "INSERT INTO SdBankPayments (BankPaymentID,DeclineReason,VenueID,PaymentDate,Payment_TransactionID,PaymentTypeID,Amount) VALUES ("
                    + SdlDB.SQLSetIdStr(mBankPaymentID) + "," + SdlDB.SQLString(mDeclineReason, true) + "," + SdlDB.SQLSetIdStr(mVenueID) + ",?,"
                    + SdlDB.SQLSetIdStr(mTransactionID);

                if (type == SdlBankTerminals.BankswitchType.BanksWitchTypeB) query += "," + (byte)PaymentType.ptBankCC;
                else query += "," + (byte)PaymentType.ptVisaCC;

                // Fixed two-decimal formatting uses the invariant culture, so the decimal
                // separator is always a point in the VALUES list.
                query += @"," + mAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ")";


                command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
                command.Parameters.Add("Date", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Date;


                DBconnection.Open();
                valid = command.ExecuteNonQuery() > 0;

                DBconnection.Close();
            }
            catch (Exception err)
            {
                DBconnection.Close();
                throw new Exception("Could not save bank payment", err);
            }

            return valid;
        }


        /// <summary>
        /// This always sets the bank card payment type, whatever type was used when the record was
        /// saved.
        /// </summary>
        public static bool updatePaymentVCS(int bankpaymentID, int transactionID)
        {
            bool valid = false;
            if (bankpaymentID <= 0) return valid;
            string query;
            OleDbCommand command;
            OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
            try
            {
                //create query according to the type of bank payment 
                query = "UPDATE SdBankPayments SET PaymentTypeID=" + (byte)PaymentType.ptBankCC + ",Payment_TransactionID="
                    + SdlDB.SQLSetIdStr(transactionID) + " WHERE BankPaymentID=" + bankpaymentID.ToString();

                command = new System.Data.OleDb.OleDbCommand(query, DBconnection);
                DBconnection.Open();
                valid = command.ExecuteNonQuery() > 0;
                DBconnection.Close();
            }
            catch (Exception err)
            {
                DBconnection.Close();
                throw new Exception("Could not save bank payment", err);
            }

            return valid;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Get the next external id to be saved
        /// </summary>
        public int getNewPaymentID()
        {
            System.Data.OleDb.OleDbConnection DBconnection = JalvaVel.SdlDB.newConnection();
            // Each call uses up a new sequence value and overwrites this object's ID.
            mBankPaymentID = SdlSequence.getNextValue(DBconnection, "SdBankPayments");
            return mBankPaymentID;
        }

        /// <summary>
        /// This method returns a reference string, built from the venue, the date and a
        /// new payment ID, that may be used as a bank reference number when Semper is
        /// ready to send the details of the bank card to the bank to request payment.
        /// </summary>
        public string randomRefNumber(SdlBankTerminals.BankswitchType type)
        {
            string randomRef;
            DateTime date = DateTime.Now;
            randomRef = SdlVenues.ActiveVenueID.ToString();
            if (type == SdlBankTerminals.BankswitchType.BanksWitchTypeB)
            {
                // Only BanksWitchTypeB gets the four-digit year. For example, venue 3 on 5 Feb
                // 2024 with payment ID 87 gives "32024020587", or "30205" plus "87" for other
                // types. Parts are not padded, so lengths vary.
                randomRef += date.Year.ToString("0000");
            }
            randomRef += date.Month.ToString("00");
            randomRef += date.Day.ToString("00");
            randomRef += getNewPaymentID();
            return randomRef.Trim();
        }
        #endregion
    }
}
