/*
 * Queues guest-account requests for a venue as rows in a Downloads table and stores the replies in
 * the Response and ResponseTransactions tables, all over SQL Server connections created by
 * SdlDB.newConnection. Each public Save* method fills a DownloadStruct with one RequestType and
 * passes it to saveRequest, which inserts the row and returns the new RequestID. DownloadRequests
 * lists a venue's queued rows, and RemoveRequest deletes one. SaveResponse writes a reply's
 * transactions and then its Response row, both keyed by the request id. GetResponse polls for that
 * row on the server, deletes it once found, and rebuilds the struct with the transactions from
 * getGuestTransactions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using SdlDB_SHC_HDSPA;
using HDSJson;
using LanteLio;

namespace LANREVO
{
    /// <summary>
    /// Every method here is static and the constructor is private, so the class is used only
    /// through its static members and no instance is ever created.
    /// </summary>
    [global::System.Serializable()]
    public class GuesobleNorAccount
    {
        private GuesobleNorAccount()
        {
        }

        #region Structs
        /// <summary>
        /// One row of the Downloads queue. Which fields carry meaning depends on RequestTypeID: the
        /// payment fields for SavePayment, Remarks/IsServiceMessage/SetTentative for SaveRemarks,
        /// and the product fields for ChargeProduct.
        /// </summary>
        [Serializable()]
        public struct DownloadStruct
        {
            /// <summary>
            /// RequestID is assigned by the database. saveRequest leaves it out of the INSERT and
            /// returns the value from OUTPUT inserted.RequestID; it is set in the struct only when
            /// rows are read back in DownloadRequests.
            /// </summary>
            public int RequestID, VenueID, RequestTypeID, ReservationID, ContactID;
            public string Remarks;
            public bool IsServiceMessage, SetTentative;
            public int GuestSatisfaction, PaymentTypeID;
            public decimal PaymentAmount;
            /// <summary>
            /// saveRequest stores NULL when this is at or below SqlDateTime.MinValue, which
            /// includes the DateTime.MinValue left by default(DownloadStruct).
            /// </summary>
            public DateTime PaymentDateEffective;
            public int ProductID, ProductQty;
            public bool ProductChargeDaily;
            /// <summary>
            /// Persisted in, and read back from, the ProductPrice column rather than a column of
            /// its own name.
            /// </summary>
            public decimal ProductUnitPrice;
        }

        /// <summary>
        /// Carries the ids the Save* methods copy into a DownloadStruct: lo goes to VenueID, resid
        /// to ReservationID and contid to ContactID.
        /// </summary>
        [Serializable()]
        public struct ParametersStruct
        {
            public int lo;
            public int resid;
            public int contid;
        }

        /// <summary>
        /// Reply to one request. GetResponse does not set RequestID, VenueID, ReservationID or
        /// ContactID, so they stay zero on a read; Nights is never stored and is computed from the
        /// two dates on read.
        /// </summary>
        [Serializable()]
        public struct ResponseStruct
        {
            public int RequestID;
            public int VenueID,ReservationID,ContactID;
            public DateTime DateArrival,DateDeparture;
            public int Nights;
            public string RoomCode, RoomDescription;
            public int Adults,Children;
            public string Title, GuestName, GuestEmail;
            /// <summary>
            /// Written to and read from the GuestBalance column as a Money value.
            /// </summary>
            public decimal GuestBlance;
            /// <summary>
            /// SaveResponse reads Count on this list, so it must be non-null when saving.
            /// GetResponse always assigns it a list, which may be empty.
            /// </summary>
            public List<ResponseTransaction> GuestTransactions;
            public string ePayID, VCSId;
            public bool CheckedOut;
            public string CurrencySymbol;
            public string IDNumber, PassportNumber, HomeTelNumber, CellNumber, Nationality, VehicleRegNumber, PostalAddress, PostalCode;
            public DateTime BirthDate;
            /// <summary>
            /// Sent as NChar(5). A null becomes DBNull, but an empty string is sent unchanged,
            /// unlike the fields that go through toSQLParm.
            /// </summary>
            public string ETA;
        }

        /// <summary>
        /// One ledger line of a response. saveResponseTransactions writes it and
        /// getGuestTransactions reads it back, using the same column set in both directions.
        /// </summary>
        [Serializable()]
        public struct ResponseTransaction
        {
            public int TransactionID,VenueID,ReservationID,ContactID,AccountID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID;
            public DateTime DateEffective, DateCapture, BankDate;
            public string Name, Description, Invoice;
            /// <summary>
            /// A short on the struct; on read, stored values at or below zero come back as 0.
            /// </summary>
            public short Quantity;
            public decimal Amount,UnitPrice;
        }
        #endregion Structs

        /// <summary>
        /// The numeric value is what gets stored in Downloads.RequestTypeID, so renumbering members
        /// would change the meaning of rows already queued.
        /// </summary>
        public enum RequestType
        {
            RequestUpload = 0
            , SavePayment = 1
            , SaveRemarks = 2
            , MakeBackup = 3
            , ChargeProduct = 4
        }

        /// <summary>
        /// Returns every queued row for the venue, or an empty list when there are none. There is
        /// no ORDER BY, so the order is whatever the server returns, and the NOLOCK hint means rows
        /// still being inserted can be seen.
        /// </summary>
        public static List<DownloadStruct> DownloadRequests(int pVenueID)
        {
            // The ordinals read below depend on this column order. Index 12 is ProductPrice, which
            // feeds ProductUnitPrice.
            string _SQLStr = "SELECT RequestID, VenueID, RequestTypeID, ReservationID, ContactID, Remarks, GuestSatisfaction, PaymentTypeID, PaymentAmount, PaymentDateEffective, ProductID, ProductQty, ProductPrice, ProductChargeDaily, SetTentative, IsServiceMessage FROM Downloads (NOLOCK) WHERE VenueID=" + pVenueID;
            SqlDataReader _SqlDataReader;
            SqlConnection vSqlConnection = SdlDB.newConnection();
            List<DownloadStruct> vDownloads = new List<DownloadStruct>();

            try
            {
                SqlCommand vSqlCmd = new SqlCommand(_SQLStr, vSqlConnection);
                vSqlConnection.Open();
                _SqlDataReader = vSqlCmd.ExecuteReader();

                if (_SqlDataReader.HasRows)
                {
                    while (_SqlDataReader.Read())
                    {
                        // The three bit columns (13 to 15) read as false when NULL, so a missing
                        // flag never throws.
                        vDownloads.Add(new DownloadStruct
                        {
                            RequestID = SdlDB.SQLGetId(_SqlDataReader, 0),
                            VenueID = SdlDB.SQLGetId(_SqlDataReader, 1),
                            RequestTypeID = SdlDB.SQLGetId(_SqlDataReader, 2),
                            ReservationID = SdlDB.SQLGetId(_SqlDataReader, 3),
                            ContactID = SdlDB.SQLGetId(_SqlDataReader, 4),
                            Remarks = SdlDB.SQLGetString(_SqlDataReader, 5),
                            GuestSatisfaction = SdlDB.SQLGetId(_SqlDataReader, 6),
                            PaymentTypeID = SdlDB.SQLGetId(_SqlDataReader, 7),
                            PaymentAmount = SdlDB.SQLGetDecimal(_SqlDataReader, 8),
                            PaymentDateEffective = SdlDB.SQLGetDateTime(_SqlDataReader[9]),
                            ProductID = SdlDB.SQLGetId(_SqlDataReader, 10),
                            ProductQty = SdlDB.SQLGetId(_SqlDataReader, 11),
                            ProductUnitPrice = SdlDB.SQLGetDecimal(_SqlDataReader, 12),
                            ProductChargeDaily = !_SqlDataReader.IsDBNull(13) && _SqlDataReader.GetBoolean(13),
                            SetTentative = !_SqlDataReader.IsDBNull(14) && _SqlDataReader.GetBoolean(14),
                            IsServiceMessage = !_SqlDataReader.IsDBNull(15) && _SqlDataReader.GetBoolean(15)
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                // The new exception keeps the original message and the original's inner exception,
                // but not the caught exception itself.
                throw new Exception(ex.Message, ex.InnerException);
            }
            finally
            {
                // The try block never closes this connection, so this check is what closes it
                // after a successful read.
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return vDownloads;
        }

        /// <summary>
        /// Inserts one Downloads row and returns its new RequestID. Any database error is rethrown,
        /// so the -1 start value is not returned on failure. Callers treat a positive result as
        /// success.
        /// </summary>
        private static Int32 saveRequest(DownloadStruct pData)
        {
            string _SQLStr = string.Empty;
            int reqID = -1;
            SqlConnection vSqlConnection = SdlDB.newConnection();

            try
            {
                // Ids and flags are concatenated as literals; Remarks, both money values and the
                // date go in as parameters. When the date is at or below SqlDateTime.MinValue, a
                // typed NULL literal replaces @PaymentDateEffective. For example, a default struct
                // from SaveRemarks has DateTime.MinValue, so its row gets NULL.
                _SQLStr = "INSERT INTO Downloads (VenueID, RequestTypeID, ReservationID, ContactID, Remarks, GuestSatisfaction, PaymentTypeID, PaymentAmount, PaymentDateEffective, ProductID, ProductQty, ProductPrice, ProductChargeDaily, SetTentative, IsServiceMessage) OUTPUT inserted.RequestID " +
                          "VALUES ( " + pData.VenueID + "," + pData.RequestTypeID + "," + pData.ReservationID + "," + pData.ContactID + ",@Remarks," + pData.GuestSatisfaction + "," + pData.PaymentTypeID + ",@PaymentAmount," + (pData.PaymentDateEffective <= System.Data.SqlTypes.SqlDateTime.MinValue.Value ? "CAST(NULL AS DATETIME)" : "@PaymentDateEffective") + "," + pData.ProductID + "," + pData.ProductQty + ",@ProductPrice," + SdlDB.SQLBoolean(pData.ProductChargeDaily) + "," + SdlDB.SQLBoolean(pData.SetTentative) + "," + SdlDB.SQLBoolean(pData.IsServiceMessage) + ")";

                SqlCommand vSqlCmd = new SqlCommand(_SQLStr, vSqlConnection);
                // toSQLParm with allowNull true turns a null or empty Remarks into DBNull.Value.
                vSqlCmd.Parameters.Add("@Remarks", SqlDbType.NVarChar).Value = toSQLParm(pData.Remarks, true);
                // This test must stay the exact opposite of the one in the SQL text; otherwise the
                // command either names @PaymentDateEffective without declaring it or declares a
                // parameter the text never uses.
                if (pData.PaymentDateEffective > System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    vSqlCmd.Parameters.Add("@PaymentDateEffective", SqlDbType.DateTime).Value = pData.PaymentDateEffective;
                vSqlCmd.Parameters.Add("@PaymentAmount", SqlDbType.Money).Value = pData.PaymentAmount;
                vSqlCmd.Parameters.Add("@ProductPrice", SqlDbType.Money).Value = pData.ProductUnitPrice;
                vSqlConnection.Open();

                // ExecuteScalar returns the single OUTPUT value, and the cast to int requires
                // RequestID to be an int column.
                reqID = (int)vSqlCmd.ExecuteScalar();
                vSqlConnection.Close();
            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception(ex.Message, ex.InnerException);
            }
            finally
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return reqID;
        }

        /// <summary>
        /// Ids at or below zero return false without touching the database. A false result from
        /// executeSQLStr means no row matched and is logged, while a database error propagates as
        /// an exception.
        /// </summary>
        public static bool RemoveRequest(Int32 pRequestID)
        {
            if (pRequestID <= 0)
            {
                return false;
            }

            if (!executeSQLStr("DELETE FROM Downloads WHERE RequestID=" + pRequestID))
            {
                SdlDB.WriteLog("Could not Remove RequestID:" + pRequestID, null, SdlDB.LogType.GuestAPI, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one INSERT ... SELECT ... UNION ALL SELECT ... statement with one SELECT per
        /// transaction, so the rows are inserted by a single command. An empty list returns true
        /// without opening a connection.
        /// </summary>
        private static bool saveResponseTransactions(ResponseStruct pGuestInfo, int pRequestID)
        {
            if (pGuestInfo.GuestTransactions.Count <= 0)
            {
                return true;
            }

            SqlCommand vSqlCmd;
            SqlConnection vSqlConnection = SdlDB.newConnection();
            string vSQLStr = "";
            bool vSaved = false;
            int i = 0;

            try
            {
                // ResponseID receives pRequestID, which is the link getGuestTransactions later
                // filters on.
                vSQLStr = "INSERT INTO ResponseTransactions (  ResponseID,DateEffective,DateCapture,BankDate,Name,Description,Invoice,Quantity,ReservationID,TransactionID,AccountID,ContactID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID,Amount,UnitPrice ,VenueID)";
                foreach (ResponseTransaction vTransaction in pGuestInfo.GuestTransactions)
                {
                    // Dates become literals through toSQLDateTime. Text and money values become
                    // parameters suffixed with the row index, so the first transaction uses
                    // @Name0, @Amount0 and so on.
                    vSQLStr += " SELECT " + pRequestID + "," + toSQLDateTime(vTransaction.DateEffective) + "," + toSQLDateTime(vTransaction.DateCapture) + "," + toSQLDateTime(vTransaction.BankDate) + ",@Name" + i + ",@Description" + i + ",@Invoice" + i + "," + vTransaction.Quantity + "," + SdlDB.SQLSetIdStr(vTransaction.ReservationID) + "," + SdlDB.SQLSetIdStr(vTransaction.TransactionID) + "," + SdlDB.SQLSetIdStr(vTransaction.AccountID) + "," + SdlDB.SQLSetIdStr(vTransaction.ContactID) + "," + SdlDB.SQLSetIdStr(vTransaction.ProductID) + "," + SdlDB.SQLSetIdStr(vTransaction.LevyID) + "," + SdlDB.SQLSetIdStr(vTransaction.PaymentTypeID) + "," + SdlDB.SQLSetIdStr(vTransaction.ExpenseTypeID) + ",@Amount" + i + ",@UnitPrice" + i + "," + vTransaction.VenueID + " UNION ALL ";
                    ++i;

                }//foreach
                // Each SELECT ends with " UNION ALL " (11 characters). Cutting only 10 removes
                // "UNION ALL " and leaves a harmless trailing space, so a text ending "...,5 UNION
                // ALL " becomes "...,5 ".
                vSQLStr = vSQLStr.Substring(0, vSQLStr.Length - 10);
                vSqlConnection.Open();
                vSqlCmd = new SqlCommand(vSQLStr, vSqlConnection);

                // The parameter loop must restart at 0 and walk the list in the same order as the
                // text loop, so that each @Name{i} gets the values of the transaction whose SELECT
                // named it.
                i = 0;
                foreach (ResponseTransaction vTransaction in pGuestInfo.GuestTransactions)
                {
                    vSqlCmd.Parameters.Add("@Amount" + i, SqlDbType.Money).Value = vTransaction.Amount;
                    vSqlCmd.Parameters.Add("@UnitPrice" + i, SqlDbType.Money).Value = vTransaction.UnitPrice;
                    // Name and Description go through toSQLParm with allowNull false and become
                    // empty strings rather than NULL; Invoice becomes NULL when empty.
                    vSqlCmd.Parameters.Add("@Name" + i, SqlDbType.NVarChar).Value = toSQLParm(vTransaction.Name, false);
                    vSqlCmd.Parameters.Add("@Description" + i, SqlDbType.NVarChar).Value = toSQLParm(vTransaction.Description, false);
                    vSqlCmd.Parameters.Add("@Invoice" + i, SqlDbType.NVarChar).Value = toSQLParm(vTransaction.Invoice, true);

                    ++i;
                }
                // The result is true when at least one row was inserted.
                vSaved = vSqlCmd.ExecuteNonQuery() > 0;
                vSqlConnection.Close();
            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception("Could Save GOA Response Transactions ! " + ex.Message, ex.InnerException);
            }
            finally
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return vSaved;
        }

        /// <summary>
        /// Queues a RequestUpload for the reservation and returns the new id through requestID.
        /// GetResponse uses that id to wait for the reply.
        /// </summary>
        public static bool SaveUploadRequest(ParametersStruct  pParameters, out int requestID)
        {
            // default leaves every other field at zero, null or false, so the row stores a NULL
            // Remarks, a NULL payment date and zero ids for products and payments.
            DownloadStruct vDownload = default(DownloadStruct);
            vDownload.RequestTypeID = (int)RequestType.RequestUpload;
            vDownload.VenueID = pParameters.lo;
            vDownload.ReservationID = pParameters.resid;
            vDownload.ContactID = pParameters.contid;
            
            requestID = saveRequest(vDownload);
            return (requestID > 0);
        }

        /// <summary>
        /// Stores the property system's reply to a request. Transactions are written before the
        /// Response row is inserted.
        /// </summary>
        public static bool SaveResponse(ResponseStruct pGuestInfo)
        {
            // vSaved reports only the Response insert; the transaction insert's boolean result is
            // discarded.
            bool vSaved = false;
            SqlConnection vSqlConnection = SdlDB.newConnection();

            try
            {
                // CheckedOut is inlined through SdlDB.SQLBoolean, while every other value goes in
                // as a parameter.
                SqlCommand vSqlCmd = new SqlCommand("INSERT INTO Response (RequestID, VenueID, ReservationID, ContactID, DateArrival, DateDeparture, RoomCode, RoomDescription, Adults, Children, GuestTitle, GuestName, GuestEmail, GuestBalance, ePayID, VCSId, CheckedOut, CurrencySymbol  , IDNumber, PassportNumber, HomeTelNumber, CellNumber, Nationality, VehicleRegNumber, PostalAddress, PostalCode, BirthDate, ETA) " +
                                                     "VALUES ( @RequestID,@VenueID,@ReservationID,@ContactID,@DateArrival,@DateDeparture,@RoomCode,@RoomDescription,@Adults,@Children,@GuestTitle,@GuestName,@GuestEmail,@Balance,@ePayID,@VCSId," + SdlDB.SQLBoolean(pGuestInfo.CheckedOut) + ",@CurrencySymbol" +
                                                             ",@IDNumber,@PassportNumber,@HomeTelNumber,@CellNumber,@Nationality,@VehicleRegNumber,@PostalAddress,@PostalCode,@GuestBirthDate,@GuestResETA)", vSqlConnection);
                vSqlCmd.Parameters.Add("@RoomCode", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.RoomCode, false);
                vSqlCmd.Parameters.Add("@RoomDescription", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.RoomDescription, false);
                // Fields passed with allowNull true store NULL when empty. RoomCode,
                // RoomDescription and GuestName use false and store an empty string instead.
                vSqlCmd.Parameters.Add("@GuestTitle", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.Title, true);
                vSqlCmd.Parameters.Add("@GuestName", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.GuestName, false);
                vSqlCmd.Parameters.Add("@GuestEmail", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.GuestEmail, true);
                vSqlCmd.Parameters.Add("@ePayID", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.ePayID, true);
                vSqlCmd.Parameters.Add("@VCSId", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.VCSId, true);
                vSqlCmd.Parameters.Add("@CurrencySymbol", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.CurrencySymbol, true);
                vSqlCmd.Parameters.Add("@IDNumber", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.IDNumber, true);
                vSqlCmd.Parameters.Add("@PassportNumber", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.PassportNumber, true);
                vSqlCmd.Parameters.Add("@HomeTelNumber", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.HomeTelNumber, true);
                vSqlCmd.Parameters.Add("@CellNumber", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.CellNumber, true);
                vSqlCmd.Parameters.Add("@Nationality", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.Nationality, true);
                vSqlCmd.Parameters.Add("@VehicleRegNumber", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.VehicleRegNumber, true);
                vSqlCmd.Parameters.Add("@PostalAddress", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.PostalAddress, true);
                vSqlCmd.Parameters.Add("@PostalCode", SqlDbType.NVarChar).Value = toSQLParm(pGuestInfo.PostalCode, true);
                // The integer ids, Adults and Children go through SdlDB.SQLSetIdParm rather than
                // being assigned directly.
                vSqlCmd.Parameters.Add("@RequestID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.RequestID);
                vSqlCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.VenueID);
                vSqlCmd.Parameters.Add("@ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.ReservationID);
                vSqlCmd.Parameters.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.ContactID);
                vSqlCmd.Parameters.Add("@Adults", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.Adults);
                vSqlCmd.Parameters.Add("@Children", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pGuestInfo.Children);
                // Unlike BirthDate, these two dates are passed unchecked, so they must already
                // fall within the SQL datetime range.
                vSqlCmd.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = pGuestInfo.DateArrival;
                vSqlCmd.Parameters.Add("@DateDeparture", SqlDbType.DateTime).Value = pGuestInfo.DateDeparture;
                vSqlCmd.Parameters.Add("@Balance", SqlDbType.Money).Value = pGuestInfo.GuestBlance;
                // A BirthDate at or below SqlDateTime.MinValue, including an unset DateTime, is
                // stored as NULL.
                vSqlCmd.Parameters.Add("@GuestBirthDate", SqlDbType.DateTime).Value = pGuestInfo.BirthDate <= System.Data.SqlTypes.SqlDateTime.MinValue.Value ? (object)DBNull.Value : pGuestInfo.BirthDate;
                vSqlCmd.Parameters.Add("@GuestResETA", SqlDbType.NChar,5).Value = (object)pGuestInfo.ETA ?? DBNull.Value;
                // The transactions take the request id as their ResponseID. GetResponse reads
                // them back through that link, so they are written before the Response row.
                saveResponseTransactions(pGuestInfo, pGuestInfo.RequestID);
                // saveResponseTransactions opens its own connection. If it throws, control jumps
                // to the catch below and the Response row is never inserted.
                vSqlConnection.Open();

                vSaved = vSqlCmd.ExecuteNonQuery() > 0;
                vSqlConnection.Close();
            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception(ex.Message, ex.InnerException);
            }
            finally
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return vSaved;
        }

        /// <summary>
        /// Reads the transactions stored for a response id and returns them as a list, empty when
        /// none exist. Unlike the other methods, a failure here is wrapped with the caught
        /// exception itself as the inner exception.
        /// </summary>
        private static List<ResponseTransaction> getGuestTransactions(int pResponseID)
        {
            List<ResponseTransaction> vGuestTransactions = new List<ResponseTransaction>();
            string _SQLStr = "SELECT DateEffective ,DateCapture ,BankDate ,Name ,Description ,Invoice ,Quantity ,ReservationID ,TransactionID ,AccountID, ContactID ,ProductID ,LevyID ,PaymentTypeID ,ExpenseTypeID ,Amount ,UnitPrice ,VenueID FROM ResponseTransactions WHERE ResponseID=" + pResponseID;
            SqlDataReader _SqlDataReader;
            SqlConnection vSqlConnection = SdlDB.newConnection();

            try
            {
                SqlCommand vSqlCmd = new SqlCommand(_SQLStr, vSqlConnection);
                vSqlConnection.Open();
                _SqlDataReader = vSqlCmd.ExecuteReader();

                if (_SqlDataReader.HasRows)
                {
                    // Once rows are found, the stored transactions are deleted through
                    // executeSQLStr on a second connection while this reader is still open.
                    executeSQLStr("DELETE FROM ResponseTransactions WHERE ResponseID=" + pResponseID);

                    while (_SqlDataReader.Read())
                    {
                        ResponseTransaction vTransaction = default(ResponseTransaction);

                        vTransaction.DateEffective = SdlDB.SQLGetDateTime(_SqlDataReader[0]);
                        vTransaction.DateCapture = SdlDB.SQLGetDateTime(_SqlDataReader[1]);
                        vTransaction.BankDate = SdlDB.SQLGetDateTime(_SqlDataReader[2]);
                        vTransaction.Name = SdlDB.SQLGetString(_SqlDataReader, 3);
                        vTransaction.Description = SdlDB.SQLGetString(_SqlDataReader, 4);
                        vTransaction.Invoice = SdlDB.SQLGetString(_SqlDataReader, 5);
                        // The column is read twice. A stored -3 becomes 0, and a stored 4 becomes
                        // (short)4.
                        vTransaction.Quantity = SdlDB.SQLGetId(_SqlDataReader, 6) <= 0 ? (short)0 : (short)SdlDB.SQLGetId(_SqlDataReader, 6);
                        vTransaction.ReservationID = SdlDB.SQLGetId(_SqlDataReader, 7);
                        vTransaction.TransactionID = SdlDB.SQLGetId(_SqlDataReader, 8);
                        vTransaction.AccountID = SdlDB.SQLGetId(_SqlDataReader, 9);
                        vTransaction.ContactID = SdlDB.SQLGetId(_SqlDataReader, 10);
                        vTransaction.ProductID = SdlDB.SQLGetId(_SqlDataReader, 11);
                        vTransaction.LevyID = SdlDB.SQLGetId(_SqlDataReader, 12);
                        vTransaction.PaymentTypeID = SdlDB.SQLGetId(_SqlDataReader, 13);
                        vTransaction.ExpenseTypeID = SdlDB.SQLGetId(_SqlDataReader, 14);
                        // The money columns are read by value through DataSetGetDecimal instead of
                        // the SQLGetDecimal ordinal call used elsewhere.
                        vTransaction.Amount = SdlDB.DataSetGetDecimal(_SqlDataReader[15]);
                        vTransaction.UnitPrice = SdlDB.DataSetGetDecimal(_SqlDataReader[16]);
                        vTransaction.VenueID = SdlDB.SQLGetId(_SqlDataReader, 17);

                        vGuestTransactions.Add(vTransaction);
                    }
                }

            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception("Could not get Guest Transactions", ex);
            }
            finally
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return vGuestTransactions;
        }

        /// <summary>
        /// Waits on the server for the reply to a request. outSuccess becomes true only when a
        /// Response row was found. Ids at or below zero return a default struct without querying.
        /// </summary>
        public static ResponseStruct GetResponse(int pRequestID, out bool outSuccess)
        {
            outSuccess = false;
            ResponseStruct vReponseStruct = default(ResponseStruct);

            if (pRequestID <= 0)
            {
                return vReponseStruct;
            }

            string vSQLStr = string.Empty;
            string _SQLStr = " (NOLOCK) WHERE RequestID=" + pRequestID;
            // The TimeOut setting, 10 when absent, is the number of one-second waits. The
            // SqlCommand keeps the library's default CommandTimeout of 30 seconds, so values close
            // to or above that make the command time out before the loop ends.
            int vTimeOut = AppSettings.Get<int>("TimeOut", 10);

            // The batch checks for the row, returns it and BREAKs when found, and otherwise waits
            // one second and increments @i. With TimeOut 10, @i runs from 1 to 10, giving up to
            // ten checks. If the row never appears, the batch yields no result set and HasRows is
            // false.
            vSQLStr = "WHILE (@i <= " + vTimeOut +") " +
                      "BEGIN " +
                      " IF EXISTS (SELECT ReservationID FROM Response " + _SQLStr + ") " +
                      "BEGIN " +
                      "SELECT RequestID, DateArrival, DateDeparture, RoomCode, RoomDescription, Adults, Children, GuestTitle, GuestName, GuestEmail, GuestBalance, ePayID, VCSId, CheckedOut, CurrencySymbol  , IDNumber, PassportNumber, HomeTelNumber, CellNumber, Nationality, VehicleRegNumber, PostalAddress, PostalCode, BirthDate, ETA FROM Response " + _SQLStr +
                      " BREAK " +
                      "END ELSE " +
                      "BEGIN " +
                      "WAITFOR DELAY '00:00:01' " +
                      "SET @i = @i + 1 " +
                      "END " +
                      "END";

            SqlDataReader _SqlDataReader;
            SqlConnection vSqlConnection = SdlDB.newConnection();

            try
            {
                SqlCommand vSqlCmd = new SqlCommand(vSQLStr, vSqlConnection);
                // @i is a parameter rather than a declared variable, so the batch gets its counter
                // from here, starting at 1.
                vSqlCmd.Parameters.Add("@i", SqlDbType.Int).Value = 1;
                vSqlConnection.Open();               
                _SqlDataReader = vSqlCmd.ExecuteReader();

                if (_SqlDataReader.HasRows)
                {
                    outSuccess = true;
                    // The Response row is deleted as soon as it is seen, so a later call with the
                    // same id will not find it and will wait out the full loop.
                    executeSQLStr("DELETE FROM Response WHERE RequestID=" + pRequestID);
                    while (_SqlDataReader.Read())
                    {
                        // Column 0 is RequestID. SaveResponse stores the same value as each
                        // transaction's ResponseID, so it is the key for getGuestTransactions.
                        int pResponseID = SdlDB.SQLGetId(_SqlDataReader, 0);

                        vReponseStruct.DateArrival = SdlDB.SQLGetDateTime(_SqlDataReader[1]);
                        vReponseStruct.DateDeparture = SdlDB.SQLGetDateTime(_SqlDataReader[2]);
                        vReponseStruct.RoomCode = SdlDB.SQLGetString(_SqlDataReader, 3);
                        vReponseStruct.RoomDescription = SdlDB.SQLGetString(_SqlDataReader, 4);
                        vReponseStruct.Adults = SdlDB.SQLGetId(_SqlDataReader, 5);
                        vReponseStruct.Children = SdlDB.SQLGetId(_SqlDataReader, 6);
                        vReponseStruct.Title = SdlDB.SQLGetString(_SqlDataReader, 7);
                        vReponseStruct.GuestName = SdlDB.SQLGetString(_SqlDataReader, 8);
                        vReponseStruct.GuestEmail = SdlDB.SQLGetString(_SqlDataReader, 9);
                        vReponseStruct.GuestBlance = SdlDB.SQLGetDecimal(_SqlDataReader, 10);
                        vReponseStruct.ePayID = SdlDB.SQLGetString(_SqlDataReader, 11);
                        vReponseStruct.VCSId = SdlDB.SQLGetString(_SqlDataReader, 12);
                        vReponseStruct.CheckedOut = !_SqlDataReader.IsDBNull(13) && _SqlDataReader.GetBoolean(13);
                        vReponseStruct.CurrencySymbol = SdlDB.SQLGetString(_SqlDataReader,14);

                        vReponseStruct.IDNumber = SdlDB.SQLGetString(_SqlDataReader, 15);
                        vReponseStruct.PassportNumber = SdlDB.SQLGetString(_SqlDataReader, 16);
                        vReponseStruct.HomeTelNumber = SdlDB.SQLGetString(_SqlDataReader, 17);
                        vReponseStruct.CellNumber = SdlDB.SQLGetString(_SqlDataReader, 18);
                        vReponseStruct.Nationality = SdlDB.SQLGetString(_SqlDataReader, 19);
                        vReponseStruct.VehicleRegNumber = SdlDB.SQLGetString(_SqlDataReader, 20);
                        vReponseStruct.PostalAddress = SdlDB.SQLGetString(_SqlDataReader, 21);
                        vReponseStruct.PostalCode = SdlDB.SQLGetString(_SqlDataReader, 22);
                        vReponseStruct.BirthDate = SdlDB.SQLGetDateTime(_SqlDataReader[23]);
                        vReponseStruct.ETA = SdlDB.SQLGetString(_SqlDataReader, 24);

                        vReponseStruct.GuestTransactions = getGuestTransactions(pResponseID);

                        // Nights counts whole days only. For example, arriving at 14:00 and
                        // leaving at 10:00 three days later gives a span of 2 days 20 hours, so
                        // Nights is 2.
                        vReponseStruct.Nights = (vReponseStruct.DateDeparture - vReponseStruct.DateArrival).Days;

                        // Only the first row returned is used.
                        break;
                    }
                }                
            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception(ex.Message, ex.InnerException);
            }
            finally 
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }
            

            return vReponseStruct;
        }

        /// <summary>
        /// Queues a SavePayment request. The date string is parsed with the current culture before
        /// the type check, so an unparsable string throws FormatException even when the payment
        /// would be skipped. A null string yields DateTime.MinValue, which saveRequest stores as
        /// NULL.
        /// </summary>
        public static bool SavePayment(String pDateEffective, decimal pAmount, int pContactID, int pResid, int pVenueID, int pPaymentTypeID)
        {
            bool pAdded = false;
            DownloadStruct vDownload = default(DownloadStruct);
            vDownload.RequestTypeID = (int)RequestType.SavePayment;
            vDownload.VenueID = pVenueID;
            vDownload.ReservationID = pResid;
            vDownload.ContactID = pContactID;
            vDownload.PaymentTypeID = pPaymentTypeID;
            vDownload.PaymentAmount = pAmount;
            vDownload.PaymentDateEffective = Convert.ToDateTime(pDateEffective);

            // A PaymentTypeID at or below zero queues nothing and returns false.
            if (vDownload.PaymentTypeID > 0)
            {
                pAdded = (saveRequest(vDownload) > 0);
            }

            return pAdded;
        }

        /// <summary>
        /// Queues a SaveRemarks request. pCheckOut is stored in the SetTentative column, and empty
        /// remarks are stored as NULL.
        /// </summary>
        public static bool SaveRemarks(ParametersStruct pParameters,bool pCheckOut, string pRemarks, bool pIsServiceMessage)
        {
            bool pAdded = false;
            DownloadStruct vDownload = default(DownloadStruct);
            vDownload.RequestTypeID = (int)RequestType.SaveRemarks;
            vDownload.VenueID = pParameters.lo;
            vDownload.ReservationID = pParameters.resid;
            vDownload.ContactID = pParameters.contid;
            vDownload.Remarks = pRemarks;
            vDownload.IsServiceMessage = pIsServiceMessage;
            vDownload.SetTentative = pCheckOut;
            
            pAdded = (saveRequest(vDownload) > 0);

            return pAdded;
        }

        /// <summary>
        /// Queues a ChargeProduct request. ContactID is always -1 here, whatever pParameters.contid
        /// holds.
        /// </summary>
        public static bool SaveProduct(ParametersStruct pParameters,int pProductID, int pProductQty, bool pProductChargeDaily, decimal pProductUnitPrice)
        {
            DownloadStruct vDownload = default(DownloadStruct);
            vDownload.RequestTypeID = (int)RequestType.ChargeProduct;
            vDownload.VenueID = pParameters.lo;
            vDownload.ReservationID = pParameters.resid ;
            vDownload.ContactID = -1;
            vDownload.ProductID = pProductID;
            vDownload.ProductQty = pProductQty;
            vDownload.ProductChargeDaily = pProductChargeDaily;
            vDownload.ProductUnitPrice = pProductUnitPrice;

            return saveRequest(vDownload) > 0;
        }

        /// <summary>
        /// Queues a MakeBackup request that carries only the venue. The reservation and contact ids
        /// stay 0.
        /// </summary>
        public static bool SaveBackupRequest(int pVenueID)
        {
            DownloadStruct vDownload = default(DownloadStruct);
            vDownload.RequestTypeID = (int)RequestType.MakeBackup;
            vDownload.VenueID = pVenueID;

            return saveRequest(vDownload) > 0;
        }

        #region Util
        /// <summary>
        /// Runs one non-query on its own connection and returns true only when at least one row was
        /// affected. A null or empty string returns false without connecting. On failure, the
        /// exception message includes the full SQL text.
        /// </summary>
        private static bool executeSQLStr(string pSQLStr)
        {
            if (string.IsNullOrEmpty(pSQLStr))
            {
                return false;
            }
            bool vOK = false;
            string _SQLStr = pSQLStr;
            SqlConnection vSqlConnection = SdlDB.newConnection();

            try
            {
                SqlCommand vSqlCmd = new SqlCommand(_SQLStr, vSqlConnection);
                vSqlConnection.Open();

                vOK = vSqlCmd.ExecuteNonQuery() > 0;
                vSqlConnection.Close();
            }
            catch (Exception ex)
            {
                vSqlConnection.Close();
                throw new Exception("Could NOT execute SQL string: " + pSQLStr, ex);
            }
            finally
            {
                if (vSqlConnection.State == ConnectionState.Open)
                {
                    vSqlConnection.Close();
                }
            }

            return vOK;
        }

        /// <summary>
        /// Produces a SQL literal for string concatenation. Values at or below SqlDateTime.MinValue
        /// become a typed NULL; others are quoted in yyyy/MM/dd HH:mm:ss form.
        /// </summary>
        private static string toSQLDateTime(DateTime pDateTime)
        {
            if (pDateTime <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                return "CAST(NULL AS DATETIME)";
            // In a custom .NET format, '/' and ':' are replaced by the current culture's date and
            // time separators, so the exact text depends on the thread culture.
            return "'" + pDateTime.ToString("yyyy/MM/dd HH:mm:ss") + "'";
        }

        /// <summary>
        /// Null or empty strings become DBNull when pAllowNull is true, or an empty string when it
        /// is false. Any other string, including one of only spaces, is passed through unchanged.
        /// </summary>
        private static object toSQLParm(string pValue, bool pAllowNull)
        {
            if (string.IsNullOrEmpty(pValue))
            {
                return pAllowNull ? (object)DBNull.Value : string.Empty;
            }
            return pValue;
        }
        #endregion

    }
}
