/*
 * Groups database helpers and a TCP client for card payments. SdlRefresh caches the LastUpdate
 * stamp of each row in SsRefreshes and reports when a named row's stamp has moved on.
 * BrameviaReceipts holds one receipt, loads it joined with its transaction, and saves it by UPDATE
 * or by INSERT with a sequence-issued ID. BrameviaBankSwitch speaks a pipe-delimited text protocol
 * to a local port, sharing one receive buffer, session ID, amount and status message across calls.
 * Most send methods read each reply into that buffer and a separate response method parses it, so
 * sends and parses must alternate.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using JalvaVel;

namespace BelraBex
{
	//--------------------
	public class SdlRefresh
	//--------------------
    {
        /// <summary>
        /// Maps each refresh point's Name to an SdlOneRefresh holding the row's RefreshID and the
        /// last LastUpdate seen for it. The constructor fills it once, and mustRefresh later
        /// advances the stored stamps.
        /// </summary>
        private System.Collections.Hashtable refreshList = new System.Collections.Hashtable();

        //--------------------
        public SdlRefresh()
        //--------------------
        {
            // The true/false result is discarded. An empty SsRefreshes table therefore leaves the
            // list empty, and every later mustRefresh call then throws for any name.
            loadRefreshList();
        }


        
        //-----------------------
        private bool loadRefreshList()
        //-----------------------
        // Load all refresh points
        {
            string Name;
            BelraBex.SdlOneRefresh Refresh;
			bool Result = false;
            
            // A new connection is made for each call and is opened and closed within this method,
            // so no connection is held between calls.
            OleDbConnection Conn = SdlDB.newConnection();
            
            // Open Connection      
            Conn.Open();

            // Load 
            OleDbCommand RevLog = new OleDbCommand("SELECT RefreshID, [Name], LastUpdate FROM SsRefreshes", Conn);
            // Reads every row. The key is Name, and the value pairs RefreshID with its LastUpdate
            // so that mustRefresh can compare later stamps against it.
            OleDbDataReader Reader2 = RevLog.ExecuteReader();
            while (Reader2.Read())
			{
                Refresh = new BelraBex.SdlOneRefresh();
                Refresh.refreshID = Reader2.GetInt32(0);
                Name = Reader2.GetString(1);
                Refresh.refreshStamp = Reader2.GetDateTime(2);
                // Hashtable.Add throws ArgumentException on a duplicate key, so two rows sharing a
                // Name make the constructor throw.
                refreshList.Add(Name, Refresh);
				// Set on the first row read, so it stays false only when the table has no rows.
				Result = true;
			}
            Reader2.Close();

            // Close Connection            
            Conn.Close();

			// True when at least one refresh point was loaded.
			return Result;
        }
                
                
        //-----------------------
        public bool mustRefresh(string refreshName)
        //-----------------------
        // Check whether a refresh point has been updated
        {
            BelraBex.SdlOneRefresh Refresh;
			bool Result = false;

            OleDbConnection Conn = SdlDB.newConnection();

			// Only names loaded by the constructor are valid. An unknown name yields null from the
			// Hashtable indexer, so this lookup or the refreshID read below throws
			// NullReferenceException.
			Refresh = (BelraBex.SdlOneRefresh)refreshList[refreshName];
            
            // Open Connection      
            Conn.Open();

            // Load 
			DateTime TimeStamp;
            // Re-reads only the stamp for the cached RefreshID. The positional ? placeholder is
            // bound by the single parameter added on the next line.
            OleDbCommand RefreshChk = new OleDbCommand ("SELECT LastUpdate FROM SsRefreshes WHERE RefreshID = ?", Conn); 
            RefreshChk.Parameters.Add("RefreshID", OleDbType.Integer).Value = Refresh.refreshID;					
            OleDbDataReader RefreshReader = RefreshChk.ExecuteReader();
            // If no row exists for the ID, the result stays false and the cached stamp is
            // unchanged.
            if (RefreshReader.Read())
            {
				TimeStamp = RefreshReader.GetDateTime(0);
				// Only a strictly later stamp counts. Example: with 10:00 cached and 10:05 in the
				// table, the call returns true and caches 10:05; the next call, with no further
				// update, returns false.
				if (TimeStamp > Refresh.refreshStamp)
				{
					Result = true;
					Refresh.refreshStamp = TimeStamp;
					// Writing the entry back keeps the hashtable in step with the local, even if
					// the lookup produced a copy of the stored value.
					refreshList[refreshName] = Refresh;
					Trace.WriteLine("Must update " + refreshName);
				}
				else
				{
					Trace.WriteLine("Must NOT update " + refreshName);
				}
			}
			RefreshReader.Close();

            // Close Connection            
            Conn.Close();

			// Returns true at most once per change of LastUpdate, because the new stamp is cached
			// at the moment it is reported.
			return Result;
        }
    }
    
    //=============================
    public class BrameviaReceipts
    //=============================
    // Each receipt can only have 1 transaction
    {
        //--------------
        // Variables
        //--------------
        private int mReceiptID = -1;
        /// <summary>
        /// -1 marks a receipt with no transaction. save writes nothing while this is zero or below.
        /// </summary>
        private int mTransactionID = -1;
        private DateTime mDateCreated;		
        /// <summary>
        /// Set from the active user by initialise and from the row by load. save writes the active
        /// user's ID instead of this field.
        /// </summary>
        private int mUserID = -1;
        /// <summary>
        /// Set from the active venue by initialise and from the row by load. save writes the active
        /// venue's ID instead of this field.
        /// </summary>
        private int mVenueID = -1;
        /// <summary>
        /// mResID, mAccID and mAmount are filled only by load, from the joined SdTransactions row.
        /// No property exposes them and save does not write them.
        /// </summary>
        private int mResID = -1;
        private int mAccID = -1;
        private string mComments = "";
        private decimal mAmount = 0;
        
        //--------------
        // Properties
        //--------------
        public int ReceiptID
        {
            get {return mReceiptID;}
            set {mReceiptID = value;}
        }
        
        public int TransactionID
        {
            get {return mTransactionID;}
            set {mTransactionID = value;}
        }
        
        public DateTime DateCreated
        {
            get {return mDateCreated;}
            set {mDateCreated = value;}
        }
        
        public int UserID
        {
            get {return mUserID;}
            set {mUserID = value;}
        }
        
        public int VenueID
        {
            get {return mVenueID;}
            set {mVenueID = value;}
        }
        
        public string Comments
        {
            get {return mComments;}
            set {mComments = value;}
        }
        
	    //--------------------
	    public BrameviaReceipts()
	    //--------------------
	    {
            // Builds an unsaved receipt. The -1 ID makes save take the INSERT branch.
            initialise(-1);
        }
        
	    //---------------------------------
	    public BrameviaReceipts(int pReceiptID)
	    //---------------------------------
	    {
            // Only sets the ID and the defaults; it does not read the database, so call load to
            // fetch the stored values.
            initialise(pReceiptID);
	    }
        
	    //------------------------------------------
	    public void initialise(int pReceiptID)
	    //------------------------------------------
	    {
		    // Resets the ID, transaction, comments and creation time to defaults, using the
		    // current local time and the active user and venue. mResID, mAccID and mAmount keep
		    // their previous values.
		    mReceiptID = pReceiptID;
		    mTransactionID = -1;
		    mDateCreated = DateTime.Now;
		    mUserID = SdlUsers.ActiveUser.UserID;
		    mVenueID = SdlVenues.ActiveVenueID;
		    mComments = "";
	    }        

	    //------------------------------
	    public void load(int pReceiptID)
	    //------------------------------
	    {
            string SQL;

		    OleDbConnection Conn = SdlDB.newConnection();
		    try
		    {
			    // Inner join: a receipt with no matching SdTransactions row returns no rows, which
			    // leaves every field as it was, including mReceiptID.
			    SQL = "SELECT SdReceipts.TransactionID,SdReceipts.DateCreated,SdReceipts.UserID,SdReceipts.VenueID,SdReceipts.Comments,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.Amount FROM SdReceipts INNER JOIN SdTransactions ON SdReceipts.TransactionID=SdTransactions.TransactionID WHERE ReceiptID=" + pReceiptID;									
			    // Open Connection      
			    Conn.Open();

			    // Load Values
			    OleDbCommand Cmd = new OleDbCommand(SQL, Conn); 
			    OleDbDataReader DataReader = Cmd.ExecuteReader();
			    // If several rows come back, the values from the last one remain.
			    while (DataReader.Read())
			    {
				    mReceiptID = pReceiptID;
				    // ID columns go through SdlDB.SQLGetId. Comments and Amount fall back to an
				    // empty string and zero when NULL.
				    mTransactionID = SdlDB.SQLGetId(DataReader,0);
				    mDateCreated = DataReader.GetDateTime(1);
				    mUserID = SdlDB.SQLGetId(DataReader,2);
				    mVenueID = SdlDB.SQLGetId(DataReader,3);
				    mComments = DataReader.IsDBNull(4) ? "" : DataReader.GetString(4);
				    mResID = SdlDB.SQLGetId(DataReader,5);
				    mAccID = SdlDB.SQLGetId(DataReader,6);
				    mAmount = DataReader.IsDBNull(7) ? 0 : DataReader.GetDecimal(7);
			    }
			    DataReader.Close();

			    // Close Connection            
			    Conn.Close();                            
		    }
		    catch(Exception Ex)
		    {
			    // Closes the connection before rethrowing, so a failed load does not keep it open.
			    // The original exception is kept as InnerException.
			    Conn.Close();
			    throw new Exception("Could not load AR Transactions", Ex);
		    }        
	    }

	    //-------------------------
	    public void save()
	    //-------------------------
	    {
            string SQL;

		    // Do not save if no transaction
		    if (mTransactionID <= 0)
		    {
		        // Without a transaction nothing is written and mReceiptID is left unchanged, so a
		        // receipt is only stored once it is linked to a transaction.
		        return;
		    }
		    
		    OleDbConnection Conn = SdlDB.newConnection();
		    try
		    {
			    // Check if this is an update or insert
			    if (mReceiptID > 0)
			    {
				    // Update path, taken for any positive ID. UserID and VenueID come from the
				    // active user and venue at save time, and DateCreated is bound to the ?
				    // placeholder.
				    SQL = "UPDATE SdReceipts SET TransactionID=" + SdlDB.SQLSetIdStr(mTransactionID) + ",DateCreated=?,UserID=" + SdlDB.SQLSetIdStr(SdlUsers.ActiveUser.UserID) + ",VenueID=" + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenueID) + ",Comments=" + SdlDB.SQLString(mComments, true) + " WHERE  ReceiptID=" + mReceiptID;
			    }
			    else
			    {
				    // Insert path. The new ID is taken from the sequence and assigned before the
				    // INSERT runs. If the INSERT throws, the ID stays set and the next save takes
				    // the UPDATE branch.
				    mReceiptID = SdlSequence.getNextValue(Conn, "SdReceipts");
				    SQL = "INSERT INTO SdReceipts (ReceiptID,TransactionID,DateCreated,UserID,VenueID,Comments) VALUES (" + SdlDB.SQLSetIdStr(mReceiptID) + "," + SdlDB.SQLSetIdStr(mTransactionID) + ",?," + SdlDB.SQLSetIdStr(SdlUsers.ActiveUser.UserID) + "," + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenueID) + "," + SdlDB.SQLString(mComments, true) + ")";
			    }
					
			    // Open Connection      
			    Conn.Open();

			    // Save Record Receipt
    			
			    OleDbCommand AddRec = new OleDbCommand(SQL, Conn);
			    // The only parameter, matched to the single ? in either statement. It carries
			    // mDateCreated as a date value.
			    AddRec.Parameters.Add("DateCreated", OleDbType.Date).Value = mDateCreated;		
			    AddRec.ExecuteNonQuery();

			    // Close Connection
			    Conn.Close();
		    }
		    catch(Exception Ex)
		    {
			    // Same cleanup as load: close the connection, then rethrow with the original
			    // exception wrapped.
			    Conn.Close();
			    throw new Exception("Could not load AR Transactions", Ex);
		    }        
	    }
	    
    }



    /// <summary>
    /// The fields carry state between calls. loadMerchantDetails stores the merchant and support
    /// details, connectToMerchant stores the session ID, and transactionResponse stores the
    /// response code and amount that sendConfirmation sends back.
    /// </summary>
    public class BrameviaBankSwitch
    {
        /// <summary>
        /// Merchant and terminal IDs read from the config file and placed in the sign-on and
        /// transaction messages.
        /// </summary>
        public struct MerchantInfo
        {
            public string mMerchantID;
            public string mTerminalID;
        }

        /// <summary>
        /// Support name and number read from the config file and shown in failure texts.
        /// </summary>
        public struct SupportContact
        {
            public string mName;
            public string mTelNumber;
        }

        /// <summary>
        /// Outcome of each step: a success flag plus display text, usually ending in blank lines.
        /// </summary>
        public struct ReturnMessage
        {
            public bool mSuccessfull;
            public string mMessage;
        }


        /// <summary>
        /// Shared by most methods: messageInitialise clears it, then the method fills it and
        /// returns it. Being a struct, the returned value is a copy.
        /// </summary>
        private ReturnMessage mMessage;
        private string mRefNum;
        /// <summary>
        /// Amount in cents as text. The send methods set it, transactionResponse replaces it with
        /// the reply's amount on acceptance, and sendConfirmation sends it back.
        /// </summary>
        private string mAmount;
        /// <summary>
        /// Cleared by initialise and set to "00" by transactionResponse; sendConfirmation sends it.
        /// </summary>
        private string mResponseCode;
        private bool mSuccess = false;

        private SupportContact mSupport;
        private MerchantInfo mMerchantInfo;

        /// <summary>
        /// Session ID from the sign-on reply. It is included in the transaction, confirmation and
        /// sign-off messages.
        /// </summary>
        private string mSessID;
        /// <summary>
        /// A single 4096-byte buffer shared by every read. Response methods decode all of it, so
        /// the sends clear it with resetBuffer before reading.
        /// </summary>
        private byte[] mReceiveBuffer;
        
        /// <summary>
        /// The reader and writer wrap the same NetworkStream from mTcpClient. Both stay null if
        /// createConn fails.
        /// </summary>
        private System.IO.BinaryReader mConnReceive;
        private System.IO.BinaryWriter mConnSend;
        
        private System.Net.Sockets.TcpClient mTcpClient;

        public ReturnMessage Message
        {
            get { return mMessage; }
        }

        public bool SuccessfulTran
        {
            get { return mSuccess; }
        }

        //--------
        // Constructor
        //--------
        public BrameviaBankSwitch() { }

        /// <summary>
        /// Must run before any send: it allocates the receive buffer and opens the socket. The
        /// reference number is fixed here, so every transaction until the next initialise carries
        /// the same one.
        /// </summary>
        public ReturnMessage initialise()
        {
            messageInitialise();

            mAmount = "";
            mRefNum = randomRefNumber();
            mMerchantInfo.mMerchantID = "";
            mMerchantInfo.mTerminalID = "";
            mSessID = "";
            mResponseCode = "";
            mReceiveBuffer = new byte[4096];

            // Fixed local port. The result reports only whether the TCP connection succeeded.
            ReturnMessage rMessage = createConn(4243);
            return rMessage;
        }

        /// <summary>
        /// Resets the shared message to unsuccessful with empty text. A method that returns without
        /// setting it reports this default.
        /// </summary>
        private void messageInitialise()
        {
            mMessage.mSuccessfull = false;
            mMessage.mMessage = "";
        }

        //--------
        // Create Socket
        //--------
        private ReturnMessage createConn(int pPort)
        {
            messageInitialise();
            
            ReturnMessage fMessage;
            int fPort = pPort;
            try
            {
                // Connects synchronously to localhost. Any exception is caught and reported in the
                // returned message rather than thrown.
                mTcpClient = new System.Net.Sockets.TcpClient("localhost", fPort);
                System.Net.Sockets.NetworkStream n = mTcpClient.GetStream();
                mConnReceive = new System.IO.BinaryReader(n);
                mConnSend = new System.IO.BinaryWriter(n);
                
                fMessage.mSuccessfull = true;
                fMessage.mMessage = "Connected to the Trade Merchant on port " + fPort.ToString() + "\r\n\r\n";
            }
            catch
            {
                fMessage.mSuccessfull = false;
                fMessage.mMessage = "Could not connect to the Trade Merchant on port " + fPort.ToString() + "\r\n\r\n";
            }
            return fMessage;
        }

        //--------
        // Load Merchant Details
        //--------
        public ReturnMessage loadMerchantDetails()
        {
            // Fixed path. bankSwitchPresent checks the same file.
            string configPath = "C:\\term.conf";
            string line = "";

            messageInitialise();

            if (System.IO.File.Exists(configPath) == true)
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(configPath);
                try
                {
                    string[] splitString;
                    // Each line is read as name, telephone, merchant ID and terminal ID, separated
                    // by colons. Every line overwrites the previous one, so the last line wins and
                    // decides the returned message.
                    while ((line = reader.ReadLine()) != null)
                    {
                        line.Trim();
                        splitString = line.Split(':');
                        try
                        {
                            // A line with fewer than four fields throws IndexOutOfRangeException
                            // partway through, leaving the earlier fields updated and reporting
                            // failure. Extra fields are ignored. An empty file leaves the default
                            // unsuccessful message with empty text.
                            mSupport.mName = splitString[0].Trim();
                            mSupport.mTelNumber = splitString[1].Trim();
                            mMerchantInfo.mMerchantID = splitString[2];
                            mMerchantInfo.mTerminalID = splitString[3].Trim();
                            mMessage.mSuccessfull = true;
                            mMessage.mMessage = "Merchant details loaded successfully...\r\n\r\n";
                        }
                        catch
                        {
                            mMessage.mSuccessfull = false;
                            mMessage.mMessage = "Could not load Merchant details...\r\n\r\n";
                        }
                    }
                }
                finally
                {
                    // Releases the file whether or not parsing threw.
                    if (reader != null) reader.Dispose();
                }
            }
            else
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not load Merchant details. File is missing!\r\n\r\n";
            }
            return mMessage;
        }

        //--------
        // Sign On Message
        //--------
        private string SignOnMessage()
        {
            // The sign-on is a fixed prefix, then the padded merchant ID and the terminal ID, each
            // field closed by a pipe.
            string fSignOn = "G0800|";
            int fLength = 16;
            // Without loadMerchantDetails, both IDs are the empty strings set by initialise.
            string fMerchantID = mMerchantInfo.mMerchantID.ToString();
            if (fLength > 0)
            {
                // Pads to 15 characters. A 5-character ID gets 10 spaces, as i runs from 6 to 15;
                // an ID of 15 or more characters is left as is.
                for (int i = fMerchantID.Length + 1; i < fLength; i++)
                {
                    fMerchantID += " ";
                }
            }
            fSignOn += fMerchantID.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|";
            return fSignOn;
        }

        //--------
        // Connect to the Merchant
        //--------
        public ReturnMessage connectToMerchant()
        {
            // Sends the sign-on and parses the reply in one call. On success, mSessID holds the
            // session ID used by all later messages.
            string fMessageToSend = SignOnMessage();
            byte[] fByteArray = new byte[fMessageToSend.Length];
            messageInitialise();
            fByteArray = EncodeText(fMessageToSend);

            // The string length serves as the byte count because ASCII encodes one byte per
            // character.
            byte[] finalByteArray = copyToByteArray(fMessageToSend.Length, fByteArray);
            try
            {
                // A null writer means createConn failed or initialise was never called, so the
                // method stops here.
                if (mConnSend != null)
                {
                    mConnSend.Write(finalByteArray);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect to the bank\r\n\r\n";
                    return mMessage;
                }

                // One Read of up to 4096 bytes. The count is not used, because ConnectResponse
                // decodes the whole buffer.
                int fRead = mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length);
                messageInitialise();
                // Replaces the shared message with the parse result.
                mMessage = ConnectResponse();
            }
            catch
            {
                // Any exception ends up here, including a reply with no pipe separator, which
                // makes the [1] index in ConnectResponse throw.
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not sign on to Merchant\r\n\r\n";
                return mMessage;
            }
            return mMessage;
        }


        //--------
        // Check the response to the connect to the Merchant
        //--------
        public ReturnMessage ConnectResponse()
        {
            // Decodes all 4096 bytes, so the zero bytes after the reply become NUL characters in
            // the last field.
            string ConversionString = EncodeBytes(mReceiveBuffer);
            messageInitialise();

            string[] fReceiveMessage = ConversionString.Split('|');
            ReturnMessage fMessage;
            if (fReceiveMessage.Length > 0)
            {
                // Field 1 is the status; "00" means accepted, and field 2 is then the session ID.
                // Example: a reply "X|00|S1|" stores S1.
                if (fReceiveMessage[1].ToString() == "00")
                {
                    mSessID = fReceiveMessage[2].Trim();
                    fMessage.mSuccessfull = true;
                    fMessage.mMessage = "Connected successfully... Sending Transaction Details\r\n\r\n";
                    fMessage.mMessage += "Please check the PIN Pad and swipe the card when prompted\r\n\r\n";
                }
                else
                {
                    fMessage.mSuccessfull = false;
                    // Any other status is turned into text by errorCode.
                    fMessage.mMessage = errorCode(fReceiveMessage[1].ToString());
                }
            }
            else
            {
                fMessage.mSuccessfull = false;
                fMessage.mMessage = "Nothing Returned!\r\n\r\n";
            }
            return fMessage;
        }

        //--------
        // Send the Transaction
        //--------
        public ReturnMessage sendTransaction(int pTranType, decimal pAmount)
        {
            //--------
            // Compose the Trans message
            //--------
            string fMessageToSend = "E0200|";

            // Converts to whole cents by truncating toward zero: 12.345 becomes "1234" and -1.239
            // becomes "-123". Values beyond the int range throw OverflowException here, before the
            // try.
            mAmount = ((int)(pAmount * 100)).ToString();

            messageInitialise();

            // Session ID followed by two empty fields.
            fMessageToSend += mSessID.ToString() + "|||";

            // Merchant ID, terminal ID, reference number, transaction type and amount. The 15
            // trailing pipes close the amount and leave 14 empty fields.
            fMessageToSend += mMerchantInfo.mMerchantID.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|" + mRefNum + "|" + pTranType.ToString() + "|" + mAmount + "|||||||||||||||";

            byte[] fByteArray = new byte[fMessageToSend.Length];
            fByteArray = EncodeText(fMessageToSend);

            // Prepends the same four-byte header used by every message.
            byte[] finalByteArray = copyToByteArray(fByteArray.Length, fByteArray);

            try
            {
                //--------
                // Send the transaction message
                //--------
                if (mConnSend != null)
                {
                    mConnSend.Write(finalByteArray);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect";
                }

                //--------
                // Get the response
                //---------
                resetBuffer();

                // A single Read; any positive count is treated as sent. transactionResponse must
                // be called next to parse the reply. Zero bytes read leaves the default
                // unsuccessful message.
                int read = mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length);
                if (read > 0)
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Sent Transaction... Awaiting Approval\r\n\r\n";
                }
            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not send Transaction Details to Merchant\r\n\r\n";
            }
            return mMessage;
        }


        //--------
        // Send the Manual Transaction
        //--------
        public ReturnMessage sendManualTransaction(int pTranType, decimal pAmount, string pPanNum, string pExpDate, string pCVV)
        {
            //--------
            // Compose the Trans message
            //--------
            string fMessageToSend = "E0200|";
            // Same cents truncation as sendTransaction. All three card arguments must be non-null,
            // or Trim below throws before the try.
            mAmount = ((int)(pAmount * 100)).ToString();
            messageInitialise();
            fMessageToSend += mSessID.ToString() + "|||";
            // The type field is fixed in the string. The trimmed card number, expiry and CVV fill
            // the three fields after the amount, and 12 trailing pipes keep the field count equal
            // to sendTransaction's.
            fMessageToSend += mMerchantInfo.mMerchantID.ToString() + "|" + mMerchantInfo.mTerminalID.ToString() + "|" + mRefNum + "|30|" + mAmount + "|" + pPanNum.Trim() + "|" + pExpDate.Trim() + "|" + pCVV.Trim() + "||||||||||||";
            byte[] fByteArray = new byte[fMessageToSend.Length];
            fByteArray = EncodeText(fMessageToSend);
            byte[] finalByteArray = copyToByteArray(fByteArray.Length, fByteArray);


            try
            {
                //--------
                // Send the transaction message
                //--------
                if (mConnSend != null)
                {
                    mConnSend.Write(finalByteArray);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect\r\n\r\n";
                }

                //--------
                // Get the response
                //---------
                resetBuffer();
                // The reply is left in the buffer for transactionResponse.
                int fRead = mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length);
                if (fRead > 0)
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Sent Transaction... Awaiting Approval\r\n\r\n";
                }

            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not send Transaction Details to Merchant\r\n\r\n";
            }
            return mMessage;
        }

        //--------
        //  Receive the transaction response
        //--------
        public ReturnMessage transactionResponse()
        {
            // Parses the reply left by sendTransaction or sendManualTransaction, decoding the
            // whole buffer as ConnectResponse does.
            string ConversionString = EncodeBytes(mReceiveBuffer);
            // Set to "00" on every call, whatever the reply says; sendConfirmation sends this
            // value.
            mResponseCode = "00";
            messageInitialise();
            int i;

            string[] fReceiveMessage = ConversionString.Split('|');

            // On acceptance, field 4 of the reply replaces mAmount, so sendConfirmation echoes the
            // reply's amount rather than the one sent.
            if (fReceiveMessage[1].ToString() == "00")
            {
                mMessage.mSuccessfull = true;
                mMessage.mMessage = "Transaction accepted... Sending confirmation\r\n\r\n";
                mAmount = fReceiveMessage[4].ToString();
            }
            else
            {
                // Replies with fewer than seven fields: each loop pass replaces the text, leaving
                // "ERROR: " plus the last field, then errorCode's text and the support contact are
                // appended.
                if (fReceiveMessage.Length < 7)
                {
                    for (i = 0; i < fReceiveMessage.Length; i++)
                    {
                        mMessage.mSuccessfull = false;
                        mMessage.mMessage = "ERROR: " + fReceiveMessage[i].ToString() + "\r\n\r\n";
                    }
                    mMessage.mMessage += errorCode(fReceiveMessage[1].ToString());
                    mMessage.mMessage += "\r\n\r\nPlease contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + "\r\n\r\n";
                }
                else
                {
                    // Longer replies put field 6 beside the code. mSupport must have been loaded,
                    // or these ToString calls throw NullReferenceException.
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "ERROR: " + fReceiveMessage[6].ToString() + " " + fReceiveMessage[1].ToString() + "\r\n\r\nPlease contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + "\r\n\r\n";
                    mMessage.mMessage += errorCode(fReceiveMessage[1].ToString());
                }
            }
            return mMessage;
        }

        //--------
        // Send Confirmation
        //--------
        public ReturnMessage sendConfirmation()
        {
            //--------
            // Compose the confirmation message
            //--------
            string fMessageToSend = "E0202|" + mResponseCode.Trim() + "|" + mSessID.ToString() + "||" + mAmount.ToString() + "||";

            // The confirmation carries mResponseCode, mSessID and mAmount from the earlier steps.
            // Without transactionResponse, the code is the empty string from initialise.
            messageInitialise();

            byte[] fByteArray = new byte[fMessageToSend.Length];
            fByteArray = EncodeText(fMessageToSend);
            byte[] finalByteArray = copyToByteArray(fByteArray.Length, fByteArray);

            try
            {
                //--------
                // Send the confirmation message
                //--------
                if (mConnSend != null)
                {
                    mConnSend.Write(finalByteArray);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect\r\n\r\n";
                }

                //--------
                // Get the response
                //---------
                resetBuffer();
                // The reply stays in the buffer for confirmationResponse.
                int fRead = mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length);
                if (fRead > 0)
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Confirmation Sent... Awaiting Response\r\n\r\n";
                }

            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not send Confirmation to Merchant\r\n\r\n";
            }
            return mMessage;
        }

        //--------
        //  Confirmation response
        //--------
        public ReturnMessage confirmationResponse()
        {
            // Same parse as ConnectResponse: field 1 equal to "00" means confirmed, and anything
            // else goes through errorCode.
            string ConversionString = EncodeBytes(mReceiveBuffer);

            messageInitialise();

            string[] fReceiveMessage = ConversionString.Split('|');
            if (fReceiveMessage.Length > 0)
            {
                if (fReceiveMessage[1].ToString() == "00")
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Transaction confirmed... Signing Off\r\n\r\n";
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = errorCode(fReceiveMessage[1].ToString());
                }
            }
            else
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Nothing Returned\r\n\r\n";
            }
            return mMessage;
        }

        //--------
        // Send Sign Off
        //--------
        public ReturnMessage signOff()
        {
            //--------
            // Compose the sign off message
            //--------

            messageInitialise();

            // Names the session from connectToMerchant. An empty mSessID is sent as an empty
            // field.
            string fMessageToSend = "G0801|" + mSessID.ToString() + "|";

            byte[] fByteArray = new byte[fMessageToSend.Length];
            fByteArray = EncodeText(fMessageToSend);
            byte[] finalByteArray = copyToByteArray(fByteArray.Length, fByteArray);

            try
            {
                //--------
                // Send the Sign Off message
                //--------
                if (mConnSend != null)
                {
                    mConnSend.Write(finalByteArray);
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = "Could not connect\r\n\r\n";
                }

                //--------
                // Get the response
                //---------
                resetBuffer();
                // The reply is left in the buffer for signOffResponse.
                int fRead = mConnReceive.Read(mReceiveBuffer, 0, mReceiveBuffer.Length);
                if (fRead > 0)
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Signing Off...\r\n\r\n";
                }

            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not send Sign Off Request to Merchant\r\n\r\n";
            }
            return mMessage;
        }

        //--------
        //  Sign Off response
        //--------
        public ReturnMessage signOffResponse()
        {
            // Parses the sign-off reply the same way: "00" in field 1 succeeds, and other codes go
            // to errorCode.
            string ConversionString = EncodeBytes(mReceiveBuffer);
            messageInitialise();


            string[] fReceiveMessage = ConversionString.Split('|');
            if (fReceiveMessage.Length > 0)
            {
                if (fReceiveMessage[1].ToString() == "00")
                {
                    mMessage.mSuccessfull = true;
                    mMessage.mMessage = "Signed Off... Disconnecting\r\n\r\n";
                }
                else
                {
                    mMessage.mSuccessfull = false;
                    mMessage.mMessage = errorCode(fReceiveMessage[1].ToString());
                }
            }
            else
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Nothing Returned";
            }
            return mMessage;
        }

        //--------
        // Close the TPC Connection
        //--------
        public ReturnMessage Disconnect()
        {
            messageInitialise();
            try
            {
                // If no connection was ever made, mTcpClient is null and the catch reports
                // failure. The reader and writer fields keep their references after the close.
                mTcpClient.Close();
                mMessage.mSuccessfull = true;
                mMessage.mMessage = "Disconnected from the Merchant";
            }
            catch
            {
                mMessage.mSuccessfull = false;
                mMessage.mMessage = "Could not disconnect from the Merchant";
            }
            return mMessage;
        }


        //--------
        // Copy Bytes to Array
        //--------
        private byte[] copyToByteArray(int len, byte[] dtabuff)
        {
            // The result is len + 4 bytes: a four-byte header, then the first len bytes of dtabuff
            // starting at index 4. Example: a 20-byte message gives 24 bytes, with the payload at
            // indexes 4 to 23.
            byte[] bytelen = new byte[len + 4];
            bytelen[0] = (byte)(len & 0xff000000);
            bytelen[1] = (byte)(len & 0x00ff0000);
            bytelen[2] = (byte)(len & 0x0000ff00);
            bytelen[3] = (byte)((len & 0x000000ff));
            // dtabuff must hold at least len bytes, or the copy throws IndexOutOfRangeException.
            for (int i = 0; i < len; i++)
                bytelen[i + 4] = dtabuff[i];
            return bytelen;
        }

        //--------
        // Clear Buffer
        //--------
        private void resetBuffer()
        {
            // Zeroes the whole shared buffer so a shorter reply is not mixed with bytes from the
            // previous one.
            for (int i = 0; i < mReceiveBuffer.Length; i++)
            {
                mReceiveBuffer[i] = 0;
            }
        }

        //--------
        // Character Encoding
        //--------
        private byte[] EncodeText(string txt)
        {
            //Encode regular text to a byte array for transmission
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(txt);
            // One byte per character, with '?' for any non-ASCII character, so the byte count
            // equals the string length that the callers pass on.
            return buffer;
        }

        private string EncodeBytes(byte[] strm)
        {
            //Decode a byte array to text
            string ascii_txt = System.Text.Encoding.ASCII.GetString(strm, 0, strm.Length);
            // Decodes the entire array regardless of how many bytes were read. Bytes above 127
            // become '?'.
            return ascii_txt;
        }


        private string randomRefNumber()
        {
            string returnString;
            // Built only from the clock, read once, so two calls within the same clock tick give
            // the same value.
            DateTime RightNow = DateTime.Now;
            returnString = RightNow.Year.ToString("0000");
            returnString += RightNow.Month.ToString("00");
            returnString += RightNow.Day.ToString("00");
            returnString += RightNow.Hour.ToString("00");
            returnString += RightNow.Minute.ToString("00");
            returnString += RightNow.Second.ToString("00");
            returnString += RightNow.Millisecond.ToString("00");
            // The concatenation gives 16 characters, or 17 when milliseconds reach 100.
            // Substring(3, Length - 5) drops the first three year digits and the last two
            // characters. A 17-character string keeps 12 characters, from the last year digit
            // through the first millisecond digit; a 16-character string keeps 11, ending at the
            // seconds.
            return returnString.Trim().Substring(3, returnString.Length - 5);
        }

        private string errorCode(string code)
        {
            string returnStatement;
            // Maps a two-character status to display text. Unlisted codes, such as "00", "08" or
            // anything malformed, fall to the default.
            switch (code)
            {
                // ISO Error Codes
                case "01":
                    returnStatement = "Refer to card issuer: " + code + "\r\n";
                    break;
                case "02":
                    returnStatement = "Refer to card issuer, special condition: " + code + "\r\n\r\n";
                    break;
                case "03":
                    returnStatement = "Invalid Merchant: " + code + "\r\n\r\n";
                    break;
                case "04":
                    returnStatement = "Pick-up card: " + code + "\r\n\r\n";
                    break;
                case "05":
                    returnStatement = "Do not honor: " + code + "\r\n\r\n";
                    break;
                case "06":
                    // This code has no description, only the generic prefix.
                    returnStatement = "ERROR: " + code + "\r\n\r\n";
                    break;
                case "07":
                    returnStatement = "Pick-up card, special condition: " + code + "\r\n\r\n";
                    break;
                case "09":
                    returnStatement = "Request in progress: " + code + "\r\n\r\n";
                    break;
                case "12":
                    returnStatement = "Invalid transaction: " + code + "\r\n\r\n";
                    break;
                case "13":
                    returnStatement = "Invalid amount: " + code + "\r\n\r\n";
                    break;
                case "14":
                    returnStatement = "Invalid card number: " + code + "\r\n\r\n";
                    break;
                case "15":
                    returnStatement = "No such issuer: " + code + "\r\n\r\n";
                    break;
                case "18":
                    returnStatement = "Customer dispute: " + code + "\r\n\r\n";
                    break;
                case "19":
                    returnStatement = "Re-enter transaction: " + code + "\r\n\r\n";
                    break;
                case "20":
                    returnStatement = "Invalid response: " + code + "\r\n\r\n";
                    break;
                case "21":
                    returnStatement = "No action taken: " + code + "\r\n\r\n";
                    break;
                case "22":
                    returnStatement = "Suspected malfunction: " + code + "\r\n\r\n";
                    break;
                case "23":
                    returnStatement = "Unacceptable transaction fee: " + code + "\r\n\r\n";
                    break;
                case "24":
                    returnStatement = "File update not supported: " + code + "\r\n\r\n";
                    break;
                case "25":
                    returnStatement = "Unable to locate record: " + code + "\r\n\r\n";
                    break;
                case "26":
                    returnStatement = "Duplicate record: " + code + "\r\n\r\n";
                    break;
                case "27":
                    returnStatement = "File update error: " + code + "\r\n\r\n";
                    break;
                case "28":
                    returnStatement = "File update file locked: " + code + "\r\n\r\n";
                    break;
                case "30":
                    returnStatement = "File update failed: " + code + "\r\n\r\n";
                    break;
                case "31":
                    returnStatement = "Bank not supported: " + code + "\r\n\r\n";
                    break;
                case "32":
                    returnStatement = "Completed partially: " + code + "\r\n\r\n";
                    break;
                case "33":
                    returnStatement = "Expired card, pick-up: " + code + "\r\n\r\n";
                    break;
                case "34":
                    returnStatement = "Suspected fraud, pick-up: " + code + "\r\n\r\n";
                    break;
                case "35":
                    returnStatement = "Contact aquirer, pick-up: " + code + "\r\n\r\n";
                    break;
                case "36":
                    returnStatement = "Restricted card, pick-up: " + code + "\r\n\r\n";
                    break;
                case "37":
                    returnStatement = "Call aquirer security, pick-up: " + code + "\r\n\r\n";
                    break;
                case "38":
                    returnStatement = "PIN tries exceeded, pick-up: " + code + "\r\n\r\n";
                    break;
                case "39":
                    returnStatement = "No credit account: " + code + "\r\n\r\n";
                    break;
                case "40":
                    returnStatement = "Function not supported: " + code + "\r\n\r\n";
                    break;
                case "41":
                    returnStatement = "Lost card: " + code + "\r\n\r\n";
                    break;
                case "42":
                    returnStatement = "No universal account: " + code + "\r\n\r\n";
                    break;
                case "43":
                    returnStatement = "Stolen card: " + code + "\r\n\r\n";
                    break;
                case "44":
                    returnStatement = "No investment account: " + code + "\r\n\r\n";
                    break;
                case "51":
                    returnStatement = "Not sufficient funds: " + code + "\r\n\r\n";
                    break;
                case "52":
                    returnStatement = "No check account: " + code + "\r\n\r\n";
                    break;
                case "53":
                    returnStatement = "No savings account: " + code + "\r\n\r\n";
                    break;
                case "54":
                    returnStatement = "Expired card: " + code + "\r\n\r\n";
                    break;
                case "55":
                    returnStatement = "Incorrect PIN: " + code + "\r\n\r\n";
                    break;
                case "56":
                    returnStatement = "No card record: " + code + "\r\n\r\n";
                    break;
                case "57":
                    returnStatement = "Transaction not permitted to cardholder: " + code + "\r\n\r\n";
                    break;
                case "58":
                    returnStatement = "Transaction not permitted on terminal: " + code + "\r\n\r\n";
                    break;
                case "59":
                    returnStatement = "Suspected fraud: " + code + "\r\n\r\n";
                    break;
                case "60":
                    returnStatement = "Contact aquirer: " + code + "\r\n\r\n";
                    break;
                case "61":
                    returnStatement = "Exceeds withdrawal limit: " + code + "\r\n\r\n";
                    break;
                case "62":
                    returnStatement = "Restricted card: " + code + "\r\n\r\n";
                    break;
                case "63":
                    returnStatement = "Security violation: " + code + "\r\n\r\n";
                    break;
                case "64":
                    returnStatement = "Original amount incorrect: " + code + "\r\n\r\n";
                    break;
                case "65":
                    returnStatement = "Exceeds withdrawal frequency: " + code + "\r\n\r\n";
                    break;
                case "66":
                    returnStatement = "Call acquirer security: " + code + "\r\n\r\n";
                    break;
                case "67":
                    returnStatement = "Hard capture: " + code + "\r\n\r\n";
                    break;
                case "68":
                    returnStatement = "Response received too late: " + code + "\r\n\r\n";
                    break;
                case "75":
                    returnStatement = "PIN tries exceeded: " + code + "\r\n\r\n";
                    break;
                case "77":
                    returnStatement = "Intervene, bank approval required: " + code + "\r\n\r\n";
                    break;
                case "78":
                    returnStatement = "Intervene, bank approval required for partial amount: " + code + "\r\n\r\n";
                    break;
                case "90":
                    returnStatement = "Cut-off in progress: " + code + "\r\n\r\n";
                    break;
                case "91":
                    returnStatement = "Issuer or switch inoperative: " + code + "\r\n\r\n";
                    break;
                case "92":
                    returnStatement = "Routing error: " + code + "\r\n\r\n";
                    break;
                case "93":
                    returnStatement = "Violation of law: " + code + "\r\n\r\n";
                    break;
                case "94":
                    returnStatement = "Duplicate transaction: " + code + "\r\n\r\n";
                    break;
                case "95":
                    returnStatement = "Reconcile error: " + code + "\r\n\r\n";
                    break;
                case "96":
                    returnStatement = "System malfunction: " + code + "\r\n\r\n";
                    break;
                case "97":
                    returnStatement = "Cancelled by operator: " + code + "\r\n\r\n";
                    break;
                case "98":
                    returnStatement = "Exceeds cash limit: " + code + "\r\n\r\n";
                    break;
                default:
                    // The default text uses the support contact, so loadMerchantDetails must have
                    // set mSupport, or this throws NullReferenceException.
                    returnStatement = "ERROR, Please contact " + mSupport.mName.ToString() + " on " + mSupport.mTelNumber.ToString() + " : " + code + "\r\n\r\n";
                    break;
            }
            return returnStatement;
        }

        public static bool bankSwitchPresent()
        {
            // Only checks that the config file exists; its contents are not read.
            bool fResult = false;

            string strLine = "C:\\term.conf";
            if (System.IO.File.Exists(strLine) == true)
            {
                fResult = true;
            }

            return fResult;
        }

        public static bool getTradeRootStatus()
        {
            bool fResult = false;

            // True when any process named java is running, whatever program it is. It does not
            // test the port that initialise connects to.
            Process[] javaProcesses = Process.GetProcessesByName("java");
            if (javaProcesses.Length > 0)
            {
                fResult = true;
            }

            return fResult;
        }
    }
    
   //--------------
   public struct GuestAgeing
   //--------------
   {
		/// <summary>
		/// Plain record of reservation ID, name, total and status code, with no behaviour attached.
		/// </summary>
		public int mResID;				
		public string mResName;		
		public decimal mTotal;
		public int mResStatus;
   }			
   //--------------
   public struct Debtors
   //--------------
   {
		/// <summary>
		/// Plain pair of an account ID and its name.
		/// </summary>
		public int mAccountID;				
		public string mName;		
   }			
   //--------------
   public struct DebtorInvoices
   //--------------
   {
		/// <summary>
		/// One invoice per row, keyed by account and invoice ID, with amount, commission and
		/// payments kept separately. No balance is computed here.
		/// </summary>
		public int mAccountID;				
		public int mInvoiceID;	
		public DateTime mDate;
		public string mDescription;		
		public decimal mAmount;		
		public decimal mCommission;		
		public decimal mPayments;		
   }
	//----------------------------
	public enum SdlDBName : int
	//----------------------------
	{
		/// <summary>
		/// Explicit values fix the underlying ints at 0 and 1.
		/// </summary>
		MSSQL = 0,
		Access = 1
	}
	
	//----------------------------
	public partial struct BrameviaQuoteProduct
	//----------------------------
	{
		/// <summary>
		/// Being partial, other declarations may add members. The Int16 counts hold values up to
		/// 32767.
		/// </summary>
		public Int32 ProductID;
		public Int16 Adults;
		public Int16 Child1;
		public Int16 Child2;
		public Int16 Child3;
	}			

}
