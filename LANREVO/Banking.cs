/*
 * Records card payments in the SdBankTransactions table and finds them again. The caller fills a
 * BankTransaction, and Save inserts it once. Save takes the new TransactionID from the insert,
 * then mails and texts a plain-text merchant receipt using the venue name from BankClient.GetName
 * and the venue email from SdlVenues. Load reads one row back by ID, Exist checks whether a
 * matching payment is already stored, and Banking.Search builds a filtered query from whichever
 * criteria are set. Receipt delivery errors are only logged, so they never fail a saved
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net;
using System.Web.Configuration;
using LANREVO.SMSService;

namespace LANREVO
{
    /// <summary>
    /// One row of SdBankTransactions; TransactionID stays 0 until Save inserts the row.
    /// </summary>
    public class BankTransaction
    {
        public int TransactionID { get; set; }
        public int ClientID { get; set; }
        public DateTime DateCreated { get; set; }
        public decimal Amount { get; set; }
        public String Reference { get; set; }
        public String HolderCell { get; set; }
        public String HolderEmail { get; set; }
        public String CardNumber { get; set; }

        /// <summary>
        /// Returns an empty transaction with TransactionID 0 for IDs of zero or less or when no row
        /// matches, so callers can test TransactionID to see whether anything was found.
        /// </summary>
        public static BankTransaction Load(int pTranID)
        {
            //'### Procedure to Load a transaction from the SdBankTransactions table
            BankTransaction bTran = new BankTransaction();
            if (pTranID <= 0) { return bTran; }

            SqlConnection conn = SdlDB.newConnection();
            SqlCommand cmd;
            SqlDataReader rdr;
            try
            {
                cmd = new SqlCommand("SELECT ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber " +
                        "FROM SdBankTransactions " +
                        "WHERE TransactionID = " + pTranID, conn);
                conn.Open();
                rdr = cmd.ExecuteReader();
                if (rdr.Read()) //Rows exist
                {
                    // DateCreated and Amount are read without a NULL check; Save always writes
                    // both.
                    bTran.ClientID = SdlDB.SQLGetId(rdr, 0);
                    bTran.DateCreated = rdr.GetDateTime(1);
                    bTran.Amount = rdr.GetDecimal(2);
                    bTran.Reference = rdr.IsDBNull(3) ? "" : rdr.GetString(3);
                    bTran.HolderCell = rdr.IsDBNull(4) ? "" : rdr.GetString(4);
                    bTran.HolderEmail = rdr.IsDBNull(5) ? "" : rdr.GetString(5);
                    bTran.CardNumber = rdr.IsDBNull(6) ? "" : rdr.GetString(6);
                    bTran.TransactionID = pTranID;
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
                throw new Exception("Could not load transaction", err);
            }
            
            return bTran;
        }

        /// <summary>
        /// Looks for a stored payment with the same reference, venue and amount, and also the same
        /// holder email when one is given. Any error, including a failed count, returns false,
        /// which reads the same as not found.
        /// </summary>
        public static bool Exist(int pVenueID, String pReference, Decimal pAmount, String pEmail = "")
        {
            try
            {
                String s = "WHERE Reference=" + SdlDB.setString(pReference) + " AND ClientID=" + pVenueID + " AND Amount=" + pAmount;
                if (!String.IsNullOrEmpty(pEmail))
                    s += " AND HolderEmail=" + SdlDB.setString(pEmail);
                int rows = SdlDB.countRows("SdBankTransactions", s, SdlDB.newConnection());
                return (rows > 0);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only inserts: an object that already has a TransactionID is refused with false, and no
        /// receipt is sent.
        /// </summary>
        public bool Save()
        {
            //### Called to save the transaction (tran id can be 0 Save as new)
            if (TransactionID > 0) { return false; }

            bool bResult = false;
            SqlCommand cmd;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                String strSql = "INSERT INTO SdBankTransactions " +
                    "(ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber " +
                    ") OUTPUT inserted.TransactionID " +
                    "VALUES (" +
                    "@ClientID,@DateCreated,@Amount,@Reference,@HolderCell,@HolderEmail,@CardNumber)";

                // Any value the caller put in DateCreated is overwritten with the current time, so
                // the object matches the stored row.
                DateCreated = DateTime.Now;

                conn.Open();
                cmd = new SqlCommand(strSql, conn);
                cmd.Parameters.Add("@ClientID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ClientID);
                cmd.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime).Value = DateCreated;
                cmd.Parameters.Add("@Amount", System.Data.SqlDbType.Money).Value = Amount;
                cmd.Parameters.Add("@Reference", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(Reference);
                cmd.Parameters.Add("@HolderCell", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(HolderCell, true);
                cmd.Parameters.Add("@HolderEmail", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(HolderEmail, true);
                cmd.Parameters.Add("@CardNumber", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(CardNumber, true);
                // OUTPUT inserted.TransactionID makes ExecuteScalar return the new identity;
                // storing it here means a second Save on the same object is refused.
                TransactionID = (int)cmd.ExecuteScalar();
                bResult = TransactionID > 0;
                // The insert is finished and its connection closed before the receipt is built, so
                // the mail and SMS sends run without holding this connection.
                conn.Close();

                if (bResult) //Send email and sms
                {
                    String merchant = BankClient.GetName(ClientID);
                    // The same text serves as mail body and SMS text; for example an Amount of
                    // 150.5 prints as "Amount : R 150.50". The printed date is taken again at send
                    // time rather than from DateCreated.
                    String s = "Merchant Receipt\r\n" +
                        "Venue : " + merchant + "\r\n" +
                        "Date : " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\r\n" +
                        "Amount : R " + Amount.ToString("0.00") + "\r\n" +
                        "Reference : " + Reference + "\r\n" +
                        "Status : Processed Successfully\r\n\r\n\r\n\r\n" +
                        "_______________________________\r\n\r\n" +
                        "Guest Signature";
                    // Both senders catch and log their own errors, so a failed receipt never
                    // reaches the catch below and Save still returns true. GetName above can
                    // throw, though, and then the error is reported as a save failure even though
                    // the row is already inserted.
                    sendEmail(HolderEmail, s, ClientID);
                    sendSMS(merchant, HolderCell, s);
                }
            }
            catch (Exception err)
            {
                conn.Close();
                SdlDB.WriteLog(err, ClientID, SdlDB.LogType.System);
                throw new Exception("Error saving Transaction", err);
            }
            return bResult;
        }

        /// <summary>
        /// Sends the receipt to the holder with the venue in CC, or to the venue alone when the
        /// holder gave no email. Nothing is sent when neither address is known. Host and
        /// credentials come from SdlDB, and errors are logged, not rethrown.
        /// </summary>
        private void sendEmail(String pEmail, String pText, int pVenueID)
        {
            try
            {
                String venueEmail = SdlVenues.getEmail(pVenueID);
                if (String.IsNullOrEmpty(pEmail) && String.IsNullOrEmpty(venueEmail)) { return; }

                MailMessage mail = new MailMessage();
                mail.IsBodyHtml = false;
                mail.Subject = "Payment Receipt";
                mail.From = new MailAddress("no-reply@venue-mail.example");
                mail.Body = pText;
                if (String.IsNullOrEmpty(pEmail))
                {
                    mail.To.Add(venueEmail);
                }
                else
                {
                    mail.To.Add(pEmail);
                    if (!String.IsNullOrEmpty(venueEmail))
                        mail.CC.Add(new MailAddress(venueEmail));
                }
                SmtpClient smtp = new SmtpClient();
                smtp.Host = SdlDB.APIHost;
                smtp.Credentials = new NetworkCredential(SdlDB.APIUser, SdlDB.APIPass);
                smtp.Send(mail);
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            }
        }

        /// <summary>
        /// Texts the receipt to the holder's cell number through the SMS web service with the
        /// merchant name as customer ID. An empty number sends nothing, and any error is only
        /// logged.
        /// </summary>
        private void sendSMS(String pMerchant, String pCell, String pText)
        {
            try
            {
                if (String.IsNullOrEmpty(pCell)) { return; }

                SMSMessage oMsg = new SMSMessage();
                oMsg.CustomerID = pMerchant;
                oMsg.SenderName = "Lordalia";
                oMsg.SenderEMail = SdlDB.SMSUserName;
                oMsg.SenderID = "";
                oMsg.SMSCID = "";
                oMsg.Password = SdlDB.SMSPassword;
                oMsg.AppName = "Lordalia Banking";
                oMsg.AppVersion = "1.0";
                oMsg.AppBuild = "199";
                oMsg.Type = 0; // Online SMS
                oMsg.ToSendDate.Add(new TimeSpan(0)); // Send Immediately
                oMsg.DataHeader = "";
                oMsg.DataEncoding = "A"; // Accepted values are A for Acsii or U for Unicode
                oMsg.DataClass = "1";
                oMsg.TTL = 6; //Time To Live
                oMsg.Data = pText.Trim();
                oMsg.Recipient = new SMSRecipient[1];
                oMsg.Recipient[0] = new SMSRecipient();
                oMsg.Recipient[0].Name = "";
                oMsg.Recipient[0].Mobile = pCell;
                oMsg.Recipient[0].Seq_No = 1;

                SMSService.NuxSMSWebService svc = new SMSService.NuxSMSWebService();
                svc.SendSMS(oMsg);
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            }
        }
    }

    /// <summary>
    /// Query helpers over SdBankTransactions.
    /// </summary>
    public class Banking
    {
        
        /// <summary>
        /// Builds one SELECT from the criteria that are set: a ClientID above zero, a non-zero
        /// Amount, and a non-empty Reference, HolderCell, HolderEmail or CardNumber each add a
        /// clause. filter is then appended as raw SQL text. Any error is logged, and the rows read
        /// so far, often none, are returned instead of an exception.
        /// </summary>
        public static List<BankTransaction> Search(int ClientID, decimal Amount,String Reference,String HolderCell,
                String HolderEmail,String CardNumber, String filter, DateTime pDate1, DateTime pDate2)
        {
            //### Procedure to search for transactions in the SdBankTransactions table
            List<BankTransaction> bTrans = new List<BankTransaction>();

            BankTransaction bTran;
            SqlConnection conn = SdlDB.newConnection();
            SqlCommand cmd;
            SqlDataReader rdr;
            String sql;
            try
            {
                sql = "SELECT TransactionID,ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber "
                                + " FROM SdBankTransactions";

                    // A WHERE is always opened, using a condition that only drops rows without a
                    // client when no client is given, so every later clause, and filter, can start
                    // with AND.
                    if (ClientID > 0)
                        sql += " WHERE ClientID = " + ClientID;
                    else
                        sql += " WHERE ClientID IS NOT NULL";

                    // An Amount of 0 means no amount filter, so zero-value transactions cannot be
                    // searched for by amount.
                    if (Amount != 0)
                        sql += " AND Amount=" + Amount;
                
                    if (!String.IsNullOrEmpty(Reference))
                        sql += " AND Reference=@Reference";
                
                    if (!String.IsNullOrEmpty(HolderCell))
                        sql += " AND HolderCell=@HolderCell";
                
                    if (!String.IsNullOrEmpty(HolderEmail))
                        sql += " AND HolderEmail=@HolderEmail";

                    // Matches a stored card number that starts or ends with the given digits; for
                    // example "1234" finds both "1234..." and "...1234".
                    if (!String.IsNullOrEmpty(CardNumber))
                    {
                        sql += " AND (CardNumber LIKE @CardPrefix";
                        sql += " OR CardNumber LIKE @CardSuffix)";
                    }
                    // filter is joined with no separator, so it must begin with a space followed
                    // by a clause such as AND or ORDER BY, or be empty.
                    sql += filter;
                    

                cmd = new SqlCommand(sql, conn);
                // @Date1 and @Date2 are always added, but the text built above never refers to
                // them; only SQL passed in filter can use them.
                cmd.Parameters.Add("@Date1", System.Data.SqlDbType.DateTime).Value = pDate1;
                cmd.Parameters.Add("@Date2", System.Data.SqlDbType.DateTime).Value = pDate2;
                if (!String.IsNullOrEmpty(Reference))
                    cmd.Parameters.Add("@Reference", System.Data.SqlDbType.VarChar).Value = Reference;
                if (!String.IsNullOrEmpty(HolderCell))
                    cmd.Parameters.Add("@HolderCell", System.Data.SqlDbType.VarChar).Value = HolderCell;
                if (!String.IsNullOrEmpty(HolderEmail))
                    cmd.Parameters.Add("@HolderEmail", System.Data.SqlDbType.VarChar).Value = HolderEmail;
                if (!String.IsNullOrEmpty(CardNumber))
                {
                    cmd.Parameters.Add("@CardPrefix", System.Data.SqlDbType.VarChar).Value = CardNumber + "%";
                    cmd.Parameters.Add("@CardSuffix", System.Data.SqlDbType.VarChar).Value = "%" + CardNumber;
                }

                conn.Open();
                rdr = cmd.ExecuteReader();
                while (rdr.Read()) //Rows exist
                {
                    bTran = new BankTransaction();
                    bTran.TransactionID = SdlDB.SQLGetId(rdr, 0);
                    bTran.ClientID = SdlDB.SQLGetId(rdr, 1);
                    bTran.DateCreated = rdr.GetDateTime(2);
                    bTran.Amount = SdlDB.SQLGetDecimal(rdr, 3);
                    bTran.Reference = rdr.IsDBNull(4) ? "" : rdr.GetString(4);
                    bTran.HolderCell = rdr.IsDBNull(5) ? "" : rdr.GetString(5);
                    bTran.HolderEmail = rdr.IsDBNull(6) ? "" : rdr.GetString(6);
                    bTran.CardNumber = rdr.IsDBNull(7) ? "" : rdr.GetString(7);

                    bTrans.Add(bTran);
                }
                rdr.Close();
                conn.Close();
            }
            catch (Exception err)
            {
                SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            }
        
            return bTrans;
        }
    }
}
