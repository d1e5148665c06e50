/*
 * Writes three quoted CSV files (debtor master, sales and receipts) for one reconciliation run,
 * from the venue's reservations, accounts and transactions in the database. export checks the GL
 * setup, names the files from the current timestamp, and opens one connection and three writers
 * that every later helper writes through. Debtor rows are built in addCustomer and written by
 * writeCustomerFile, one at a time. Transaction rows come from getTransactionInfo and
 * addTransaction for the detailed export, or from getSummarisedTransactionInfo and
 * addSummarisedTransaction for GL totals. The two struct fields are shared buffers: each add
 * method fills every field, then the matching write method emits that buffer as one line.
 */
using System;
using System.IO;
using JalvaVel;
using System.Web.Services.Protocols;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Data.OleDb;
using SdlGLCode = BelraBex.GarletorGLCode;

namespace BelraBex
{
	/// <summary>
	/// Summary description for SdlPastelExport.
	/// </summary>
	public partial class SdlPastelExport
	{
		/// <summary>
		/// Run ID that the SQL builders filter on, as SalesReconID for a day end or MonthEndID
		/// otherwise; it is set only in the constructor.
		/// </summary>
		private int mReconID;
		private DateTime mReconDate;
		/// <summary>
		/// Date and time parts of the file names (ddMMyyyy and HHmmss, zero padded), set at the
		/// start of each export and reused for every file path.
		/// </summary>
		private string mDateStr;
		private string mTimeStr;
		private DateTime mExportDate;
		/// <summary>
		/// Mode flags copied from the export arguments so that the summarised methods can read them
		/// without taking extra parameters.
		/// </summary>
		private bool mSummarised = false;
		private bool mGroupAccounts = false;
		/// <summary>
		/// Writers for the Debtors, Sales and Receipts files. They exist only between their
		/// creation in export and the Close calls at its end; the write methods assume they are
		/// open.
		/// </summary>
		private System.IO.StreamWriter mCustomerSR;
		private System.IO.StreamWriter mChargeSR;
		private System.IO.StreamWriter mPaymentSR;
		/// <summary>
		/// Row buffers, reused for every row. Each add method assigns every field before writing,
		/// so no value from an earlier row leaks into the next one.
		/// </summary>
		private CustomerStruct mCustomerCursor;
		private TransactionStruct mTransactionCursor;
		/// <summary>
		/// GL code object that is reloaded for each transaction row. addTransaction reads its
		/// DefaultAccount and GLCodeID, so it must be loaded for the current row before that call.
		/// </summary>
		private SdlGLCode mGLCode;
		private SdlContact mCustomer;
		private SdlAccount mAccount;


		/// <summary>
		/// One debtor master row with 44 text fields, written in declaration order; the three-digit
		/// names are the five lines of an address block.
		/// </summary>
		private struct CustomerStruct
		{
			public string tInfo01;
			public string tInfo02;
			public string tInfo031;
			public string tInfo032;
			public string tInfo033;
			public string tInfo034;
			public string tInfo035;
			public string tInfo04;
			public string tInfo05;
			public string tInfo06;
			public string tInfo07;
			public string tInfo08;
			public string tInfo09;
			public string tInfo10;
			public string tInfo111;
			public string tInfo112;
			public string tInfo113;
			public string tInfo114;
			public string tInfo115;
			public string tInfo12;
			public string tInfo13;
			public string tInfo14;
			public string tInfo15;
			public string tInfo16;
			public string tInfo17;
			public string tInfo18;
			public string tInfo19;
			public string tInfo20;
			public string tInfo211;
			public string tInfo212;
			public string tInfo213;
			public string tInfo214;
			public string tInfo215;
			public string tInfo22;
			public string tInfo23;
			public string tInfo24;
			public string tInfo25;
			public string tInfo26;
			public string tInfo27;
			public string tInfo28;
			public string tInfo29;
			public string tInfo30;
			public string tInfo31;
			public string tInfo32;
		}

		/// <summary>
		/// One sales or receipts row with 18 fields, written in declaration order; tInfo01 holds
		/// the period number from getPeriod.
		/// </summary>
		private struct TransactionStruct
		{
			public int tInfo01;
			public string tInfo02;
			public string tInfo03;
			public string tInfo04;
			public string tInfo05;
			public string tInfo06;
			public decimal tInfo07;
			public int tInfo08;
			public decimal tInfo09;
			public string tInfo10;
			public string tInfo11;
			public string tInfo12;
			public decimal tInfo13;
			public decimal tInfo14;
			public int tInfo15;
			public int tInfo16;
			public decimal tInfo17;
			public decimal tInfo18;
		}

		/// <summary>
		/// Selects which transaction rows getTransactionInfo reads: reservation-linked,
		/// account-linked, or rows that have neither. The code here only compares these values.
		/// </summary>
		private enum transactionType
		{
			Reservations,
			Accounts,
			CasualSales = 3
		}

		/// <summary>
		/// The collaborator fields are still null at this point, so each check always creates a
		/// fresh instance; the same instances are then reused for every row of the export.
		/// </summary>
		public SdlPastelExport(int pReconID, DateTime pReconDate)
		{
			mReconID = pReconID;
			mReconDate = pReconDate;

			if (mCustomer==null) mCustomer=new SdlContact(-1, false);
			if (mAccount==null) mAccount=new SdlAccount();
			if (mGLCode==null) mGLCode=new SdlGLCode();
		}

		/// <summary>
		/// Runs the whole export. The checks and early returns all happen before any file is
		/// deleted or opened. The debtor rows are written before any transaction rows, and the
		/// three writers and the connection are closed only on the success path.
		/// </summary>
		public void export(bool pIsDayEnd, bool summarise, bool groupAccounts)
		{
			int lReservationID, lContactID, lAccountID;
			string lFirstname, lLastname, lContactDesc;
			string lAddress1, lAddress2, lAddress3, lAddress4, lAddress5;
			string lTelNo, lFaxNo, lCelNo, lVatno, lContactPerson, lEMail, lAccountNumber, lTitle;
			string dStr, mStr, yStr;
			string hStr, iStr, sStr;
			string mLastStatement;
			OleDbCommand myCmd;
			OleDbDataReader myRdr;
			OleDbConnection myConn;

			mSummarised=summarise;
			mGroupAccounts=groupAccounts;
			// A summarised export posts totals to a control account, so the account that matches
			// the chosen grouping must be set first: the guest account when grouping by account,
			// the debtor control account otherwise.
			if (mSummarised)
			{
				if (mGroupAccounts)
				{
					if (SdlVenues.ActiveVenue.PastelGuestControlAccount==string.Empty)
					{
						MessageBox.Show("First specify the Guest Account # in GL Account setup !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						return;
					}
				}
				else
				{
					if (SdlVenues.ActiveVenue.PastelDebtorControlAccount==string.Empty)
					{
						MessageBox.Show("First specify the Debtor Control Account # in GL Account setup !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						return;
					}
				}
			}

			// If the user confirms, transactions whose type has no GL code are skipped later,
			// because both transaction readers write a row only when a GL code or GL account is
			// found.
			if (SdlGLCode.emptyCodesExist())
				if (MessageBox.Show("One or more GL codes have NOT been setup.\n\nThis will result in those transactions being EXCLUDED from the posting.\n\nDo you wish to continue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes)
					return;

			// A blank export path is replaced with the application folder, and the folder is
			// created if missing, so that the StreamWriter constructors below get a valid
			// directory.
			if (SdlVenues.ActiveVenue.ExportPath.Trim() == "")
			{
				SdlVenues.ActiveVenue.updateExportPath(Application.StartupPath+"\\");
			}
			if (!Directory.Exists(SdlVenues.ActiveVenue.ExportPath))
			{
				Directory.CreateDirectory(SdlVenues.ActiveVenue.ExportPath);
			}

			// One timestamp is used for all three file names, so the Debtors, Sales and Receipts
			// files of a single run share the same date and time parts.
			mExportDate=DateTime.Now;

			dStr=alterDate(mExportDate.Day);
			mStr=alterDate(mExportDate.Month);
			yStr=mExportDate.Year.ToString();

			mDateStr=dStr+mStr+yStr;

			hStr=alterDate(mExportDate.Hour);
			iStr=alterDate(mExportDate.Minute);
			sStr=alterDate(mExportDate.Second);

			mTimeStr=hStr+iStr+sStr;

			// The writers below open in append mode, so an existing file with the same timestamped
			// name is deleted first; otherwise new rows would be added to old content.
			if (File.Exists(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Debtors"+mTimeStr.Trim()+".csv")==true)
			{
				File.Delete(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Debtors"+mTimeStr.Trim()+".csv");
			}
			if (File.Exists(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Sales"+mTimeStr.Trim()+".csv")==true)
			{
				File.Delete(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Sales"+mTimeStr.Trim()+".csv");
			}
			if (File.Exists(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Receipts"+mTimeStr.Trim()+".csv")==true)
			{
				File.Delete(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Receipts"+mTimeStr.Trim()+".csv");
			}

			// One connection is shared by every query in this run. Each reader is closed before
			// the next command executes on the same connection.
			myConn=SdlDB.newConnection();

			// Debtor Master File
			mCustomerSR=new StreamWriter(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Debtors"+mTimeStr.Trim()+".csv", true);

			// Charge File
			mChargeSR=new StreamWriter(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Sales"+mTimeStr.Trim()+".csv", true);

			// Payment File
			mPaymentSR=new StreamWriter(SdlVenues.ActiveVenue.ExportPath+mDateStr.Trim()+"Receipts"+mTimeStr.Trim()+".csv", true);

			try
			{
				myConn.Open();
				// In summarised mode without account grouping, no debtor rows are written, so the
				// Debtors file is created but stays empty.
				if (mSummarised && !mGroupAccounts)
				{
				}
				else
				{
					// Grouped summarised mode writes a single debtor row for the guest control
					// account, cut to 6 characters, in place of one row per reservation.
					if (mSummarised && mGroupAccounts)
					{
						addCustomer(getSubstring(SdlVenues.ActiveVenue.PastelGuestControlAccount, 6), "Guest Account", "", "", "", "", "", "", "", "", "", "", "");
					}
					else
					{
						// Reservations of the active venue that are active and have a contact,
						// with a departure date bound to the positional parameter set to three
						// months before today.
						mLastStatement="SELECT ReservationID,ContactID FROM SdReservations WHERE ReservationID IS NOT NULL AND DateDepart>? AND IsActive="+SdlDB.SQLBoolean(true)+" AND ContactID IS NOT NULL AND VenueID="+SdlVenues.ActiveVenueID;
						myCmd=new OleDbCommand(mLastStatement, myConn);
						myCmd.Parameters.Add("DateDepart", OleDbType.Date).Value=DateTime.Today.AddMonths(-3).Date;
						myRdr=myCmd.ExecuteReader();
						while(myRdr.Read())
						{
							// DoEvents lets the window process messages during a long read loop.
							Application.DoEvents();
							lReservationID=myRdr.GetInt32(0);
							lContactID=myRdr.GetInt32(1);
							if (mCustomer.load(lContactID, true))
							{
								lLastname=mCustomer.Lastname;
								lTitle=BrameviaProject.cache.LuTitles.search(mCustomer.TitleID);
								lFirstname=mCustomer.Firstname;
								lAddress1=mCustomer.AddressPostalAddress;
								lAddress2=mCustomer.AddressPostalCity;
								lAddress3=mCustomer.AddressPostalCode;
								lAddress4=mCustomer.AddressPostalProv;
								lAddress5=mCustomer.AddressPostalCntry;
								lTelNo=mCustomer.TelNumberHome;
								lFaxNo=mCustomer.FaxNumberHome;
								lCelNo=mCustomer.TelNumberCell;
								lVatno="";
								lContactPerson="";
								lEMail=mCustomer.emailAddress.EmailAddress;
								// Folio is the reservation ID cut to 6 characters. The name field
								// is "Last,Title First", with each part cut to 20, 9 and 9
								// characters, so it fits within 40 characters.
								addCustomer(getSubstring(lReservationID.ToString(), 6), getSubstring(lLastname, 20)+","+getSubstring(lTitle, 9)+" "+getSubstring(lFirstname, 9),getSubstring(lAddress1, 30),getSubstring(lAddress2, 30),getSubstring(lAddress3, 30),getSubstring(lAddress4, 30),getSubstring(lAddress5, 30),getSubstring(lTelNo, 16),getSubstring(lFaxNo, 16),getSubstring(lContactPerson, 16),getSubstring(lVatno, 16),getSubstring(lCelNo, 16),getSubstring(lEMail, 50));
							}
						}
						myRdr.Close();
					}

					// Account debtors are written in both the detailed and the grouped summarised
					// modes, after any reservation or guest rows.
					mLastStatement="SELECT AccountID,AccountNumber FROM SdAccounts WHERE AccountID IS NOT NULL AND IsActive="+SdlDB.SQLBoolean(true)+" AND AccountNumber IS NOT NULL AND VenueID="+SdlVenues.ActiveVenueID;
					myCmd=new OleDbCommand(mLastStatement, myConn);
					myRdr=myCmd.ExecuteReader();
					while(myRdr.Read())
					{
						Application.DoEvents();
						lAccountID=myRdr.GetInt32(0);
						// A null account number becomes an empty string here, which keeps the
						// getSubstring call below from failing on null.
						lAccountNumber=myRdr.IsDBNull(1) ? "" : myRdr.GetString(1).Trim();
						if (mAccount.load(lAccountID))
						{
							lContactDesc=mAccount.name;
							lTitle="";
							lContactPerson="";
							lAddress1=mAccount.AddressPostalAddress;
							lAddress2=mAccount.AddressPostalCity;
							lAddress3=mAccount.AddressPostalCode;
							lAddress4=mAccount.AddressPostalProv;
							lAddress5=mAccount.AddressPostalCntry;
							lTelNo=mAccount.telNo;
							lFaxNo=mAccount.faxNo;
							lCelNo="";
							lVatno=mAccount.vATRegNumber;
							lContactPerson="";
							lEMail=mAccount.emailAddress;
							// Unlike reservations, an account's folio is its own account number,
							// cut to 6 characters. Transactions for that account use the same
							// number, looked up again by SdlAccount.getAccountNumber.
							addCustomer(getSubstring(lAccountNumber, 6), getSubstring(lContactDesc, 40), getSubstring(lAddress1, 30), getSubstring(lAddress2, 30), getSubstring(lAddress3, 30), getSubstring(lAddress4, 30), getSubstring(lAddress5, 30),getSubstring(lTelNo, 16),getSubstring(lFaxNo, 16),getSubstring(lContactPerson, 16),getSubstring(lVatno, 16),getSubstring(lCelNo, 16),getSubstring(lEMail, 50));
						}
					}
					myRdr.Close();
				}

				// The detailed export runs five queries for each of the three transaction types,
				// 15 reads in total. Reversals are requested with pExported true, so only
				// cancelled rows whose partner transaction belongs to a different run are
				// included.
				if (mSummarised==false)
				{
					getTransactionInfo(getChargesSQL(pIsDayEnd), myConn, transactionType.Reservations);
					getTransactionInfo(getLeviesSQL(pIsDayEnd), myConn, transactionType.Reservations);
					getTransactionInfo(getExpensesSQL(pIsDayEnd), myConn, transactionType.Reservations);
					getTransactionInfo(getPaymentsSQL(pIsDayEnd), myConn, transactionType.Reservations);
					getTransactionInfo(getReversalsSQL(true, pIsDayEnd), myConn, transactionType.Reservations);

					getTransactionInfo(getChargesSQL(pIsDayEnd), myConn, transactionType.Accounts);
					getTransactionInfo(getLeviesSQL(pIsDayEnd), myConn, transactionType.Accounts);
					getTransactionInfo(getExpensesSQL(pIsDayEnd), myConn, transactionType.Accounts);
					getTransactionInfo(getPaymentsSQL(pIsDayEnd), myConn, transactionType.Accounts);
					getTransactionInfo(getReversalsSQL(true, pIsDayEnd), myConn, transactionType.Accounts);

					getTransactionInfo(getChargesSQL(pIsDayEnd), myConn, transactionType.CasualSales);
					getTransactionInfo(getLeviesSQL(pIsDayEnd), myConn, transactionType.CasualSales);
					getTransactionInfo(getExpensesSQL(pIsDayEnd), myConn, transactionType.CasualSales);
					getTransactionInfo(getPaymentsSQL(pIsDayEnd), myConn, transactionType.CasualSales);
					getTransactionInfo(getReversalsSQL(true, pIsDayEnd), myConn, transactionType.CasualSales);
				}
				else
				{
					// Each summarised call prefixes the WHERE clause with a join that matches GL
					// codes to transactions on the one ID column that this category uses.
					mLastStatement=" FULL OUTER JOIN SdTransactions ON SdlGLCodes.ProductID=SdTransactions.ProductID"+getChargesSQL(pIsDayEnd);
					getSummarisedTransactionInfo(mLastStatement, myConn);
					mLastStatement=" FULL OUTER JOIN SdTransactions ON SdlGLCodes.LevyID=SdTransactions.LevyID"+getLeviesSQL(pIsDayEnd);
					getSummarisedTransactionInfo(mLastStatement, myConn);
					mLastStatement=" FULL OUTER JOIN SdTransactions ON SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID"+getExpensesSQL(pIsDayEnd);
					getSummarisedTransactionInfo(mLastStatement, myConn);
					mLastStatement=" FULL OUTER JOIN SdTransactions ON SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID"+getPaymentsSQL(pIsDayEnd);
					getSummarisedTransactionInfo(mLastStatement, myConn);
					// Reversal rows can be of any category, so this join matches on any of the
					// four ID columns.
					mLastStatement=" FULL OUTER JOIN SdTransactions ON SdlGLCodes.ProductID=SdTransactions.ProductID OR "+
						" SdlGLCodes.LevyID=SdTransactions.LevyID OR "+
						" SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID OR "+
						" SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID"+getReversalsSQL(true, pIsDayEnd);
					getSummarisedTransactionInfo(mLastStatement, myConn);
				}
				// Closing the writers flushes the rows to disk; the success message is shown only
				// after all three files and the connection are closed.
				mCustomerSR.Close();
				mChargeSR.Close();
				mPaymentSR.Close();
				myConn.Close();
				MessageBox.Show("Exported Pastel files to '"+SdlVenues.ActiveVenue.ExportPath+"'.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch(Exception e)
			{
				// On failure, the connection is closed and the error is wrapped, so the caller
				// sees a generic message with the original exception as its inner exception.
				myConn.Close();
				throw new Exception("Could not export details!", e);
			}
		}

		/// <summary>
		/// Fills the debtor buffer and writes it at once. The caller must already have cut each
		/// value to its field width; only the folio is changed here, by converting it to upper
		/// case.
		/// </summary>
		private void addCustomer(string mFolio, string mCustDetails, string mAddress1, string mAddress2, string mAddress3, string mAddress4, string mAddress5, string mTelNo, string mFaxNo, string mContactPerson, string mVatno, string mCelno, string mEmail)
		{
			mCustomerCursor.tInfo01=mFolio.ToUpper();
			mCustomerCursor.tInfo02=mCustDetails;
			mCustomerCursor.tInfo031=mAddress1;
			mCustomerCursor.tInfo032=mAddress2;
			mCustomerCursor.tInfo033=mAddress3;
			mCustomerCursor.tInfo034=mAddress4;
			mCustomerCursor.tInfo035=mAddress5;
			mCustomerCursor.tInfo04=mTelNo;
			mCustomerCursor.tInfo05=mFaxNo;
			mCustomerCursor.tInfo06=mContactPerson;
			// Fixed values written to every debtor row; the category comes from the active venue's
			// setting.
			mCustomerCursor.tInfo07="0";
			mCustomerCursor.tInfo08="00";
			mCustomerCursor.tInfo09="1";
			mCustomerCursor.tInfo10="";
			mCustomerCursor.tInfo111="";
			mCustomerCursor.tInfo112="";
			mCustomerCursor.tInfo113="";
			mCustomerCursor.tInfo114="";
			mCustomerCursor.tInfo115="";
			mCustomerCursor.tInfo12="N";
			mCustomerCursor.tInfo13="0";
			mCustomerCursor.tInfo14="Y";
			mCustomerCursor.tInfo15="1";
			mCustomerCursor.tInfo16="Y";
			mCustomerCursor.tInfo17=SdlVenues.ActiveVenue.PastelCatagory.ToString();
			mCustomerCursor.tInfo18="00";
			mCustomerCursor.tInfo19="30";
			mCustomerCursor.tInfo20="999000";
			mCustomerCursor.tInfo211="";
			mCustomerCursor.tInfo212="";
			mCustomerCursor.tInfo213="";
			mCustomerCursor.tInfo214="";
			mCustomerCursor.tInfo215="";
			mCustomerCursor.tInfo22=mVatno;
			mCustomerCursor.tInfo23="N";
			mCustomerCursor.tInfo24=mCelno;
			mCustomerCursor.tInfo25=mEmail;
			mCustomerCursor.tInfo26="3";
			mCustomerCursor.tInfo27="1";
			mCustomerCursor.tInfo28="";
			mCustomerCursor.tInfo29="";
			mCustomerCursor.tInfo30="";
			mCustomerCursor.tInfo31="0";
			mCustomerCursor.tInfo32="N";
			writeCustomerFile();
		}

		/// <summary>
		/// Reads one query's transactions and writes one row, or two when a reversal is set up, for
		/// each transaction that resolves to a GL code whose GL account is not blank. The column
		/// positions differ by type, because the Accounts query has the extra ReservationID column
		/// and the CasualSales query has no leading ID column.
		/// </summary>
		private void getTransactionInfo(string pSQLstr, OleDbConnection myConn, transactionType pTransactionType)
		{
			string mLastStatement="";
			string mFolio="-1";
			string mDesc="-1";
			int mID=-1;
			int mGLCodeID=-1;
			int mProdPayExpID=-1;
			int mProductID=-1;
			int mLevyID=-1;
			int mPaymentTypeID=-1;
			int mExpenseTypeID=-1;
			int mTransactionID=-1;
			bool mIsCharge=false;
			bool mIsLevy=false;
			bool mIsTaxable=false;

			decimal mAmount=new decimal(0);
			decimal mVatAmount=new decimal(0);

			// The incoming WHERE clause is extended with the null checks that split rows into the
			// three types, so that each transaction is read by exactly one of the three type
			// passes.
			if (pTransactionType==transactionType.Accounts)
			{
				mLastStatement="SELECT AccountID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID,Amount,Tax,DateEffective,DateCreated,TransactionID,ReservationID,Comments FROM SdTransactions"+pSQLstr+" AND AccountID IS NOT NULL";
			}
			else if (pTransactionType==transactionType.CasualSales)
			{
				mLastStatement="SELECT ProductID,LevyID,PaymentTypeID,ExpenseTypeID,Amount,Tax,DateEffective,DateCreated,TransactionID,Comments FROM SdTransactions"+pSQLstr+" AND AccountID IS NULL AND ReservationID IS NULL";
			}
			else if (pTransactionType==transactionType.Reservations)
			{
				mLastStatement="SELECT ReservationID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID,Amount,Tax,DateEffective,DateCreated,TransactionID,Comments FROM SdTransactions"+pSQLstr+" AND AccountID IS NULL AND ReservationID IS NOT NULL";
			}
			
			OleDbCommand myCmd=new OleDbCommand(mLastStatement, myConn);
			// Every WHERE clause from the SQL builders contains exactly one "?" for a date, and
			// this binds it positionally to the reconciliation date.
			myCmd.Parameters.Add("DateChanged", OleDbType.Date).Value=mReconDate;
			OleDbDataReader myRdr=myCmd.ExecuteReader();

			DateTime mDateEff;
			DateTime mDateCreated;

			while(myRdr.Read())
			{
				Application.DoEvents();

				// The classification values are reset for each row, so a row that matches no
				// cached type keeps mGLCodeID at -1 and is skipped.
				mIsCharge=false;
				mIsLevy=false;
				mGLCodeID=-1;
				mProdPayExpID=-1;
				mIsTaxable=false;

				// Casual sales have no folio; "-1" is later mapped to CASH01 by addTransaction,
				// and mID -1 keeps the description free of a folio prefix.
				if (pTransactionType==transactionType.CasualSales)
				{
					mFolio="-1";
					mProductID=SdlDB.SQLGetId(myRdr,0);
					mLevyID=SdlDB.SQLGetId(myRdr,1);
					mPaymentTypeID=SdlDB.SQLGetId(myRdr,2);
					mExpenseTypeID=SdlDB.SQLGetId(myRdr,3);
					mAmount=myRdr.GetDecimal(4);
					mVatAmount=myRdr.GetDecimal(5);
					mDateEff=myRdr.GetDateTime(6);
					mDateCreated=myRdr.GetDateTime(7);
					mTransactionID=SdlDB.SQLGetId(myRdr,8);
					mDesc=SdlDB.SQLGetString(myRdr,9);
					mID=-1;
				}
				else
				{
					if (pTransactionType==transactionType.Reservations)
					{
						mID=SdlDB.SQLGetId(myRdr,0);
						// For reservations, the folio is the reservation ID, the same value that
						// was used as the debtor folio in export.
						mFolio = mID.ToString();
					}
					else if (pTransactionType==transactionType.Accounts)
					{
						mFolio = SdlAccount.getAccountNumber(SdlDB.SQLGetId(myRdr,0));
					}
					mProductID=SdlDB.SQLGetId(myRdr,1);
					mLevyID=SdlDB.SQLGetId(myRdr,2);
					mPaymentTypeID=SdlDB.SQLGetId(myRdr,3);
					mExpenseTypeID=SdlDB.SQLGetId(myRdr,4);
					mAmount=myRdr.GetDecimal(5);
					mVatAmount=myRdr.GetDecimal(6);
					mDateEff=myRdr.GetDateTime(7);
					mDateCreated=myRdr.GetDateTime(8);
					mTransactionID=SdlDB.SQLGetId(myRdr,9);
					if (pTransactionType==transactionType.Reservations)
					{
						mDesc=SdlDB.SQLGetString(myRdr,10);
					}
					else if (pTransactionType==transactionType.Accounts)
					{
						// For account rows, mID is the reservation ID column, which addTransaction
						// puts in front of the description when it is positive.
						mID=SdlDB.SQLGetId(myRdr,10);
						mDesc=SdlDB.SQLGetString(myRdr,11);
					}
				}

				// Product
				if ((mProductID>0) || (mLevyID>0))
				{
					// Products and levies are charges and go to the Sales file; payments and
					// expenses are not, and go to the Receipts file. If a row has both a product
					// and a levy ID, the product wins.
					mIsCharge=true;
				}
				else
				{
					mIsCharge=false;
				}

				// Charges
				if (mIsCharge)
				{
					if (mProductID>0)
					{
						BrameviaProduct[] lProducts=BrameviaProducts.mProducts;
						foreach (BrameviaProduct cursor in lProducts)
						{
							if (cursor.ProductID==mProductID)
							{
								mIsTaxable=cursor.IsTaxable;
								mGLCodeID=SdlGLCode.getGLCodeID(cursor.ProductID, -1, -1, -1);
								mProdPayExpID=cursor.ProductID;
								break;
							}
						}
					}
					else if (mLevyID>0)
					{
						BrameviaLevies.LevyInfo[] lLevies=BrameviaLevies.mLevies;
						foreach (BrameviaLevies.LevyInfo cursor in lLevies)
						{
							if (cursor.mLevyID==mLevyID)
							{
								mIsLevy=true;
								// A levy counts as taxable when getTaxInfos returns any array,
								// including an empty one, and as non-taxable only when it returns
								// null.
								BrameviaTaxes.TaxInfo[] lTaxInfos=BrameviaTaxes.getTaxInfos(BrameviaLevies.getTaxes(cursor.mLevyID));
								mIsTaxable=lTaxInfos==null ? false : true;
								mGLCodeID=SdlGLCode.getGLCodeID(-1, -1, -1, cursor.mLevyID);
								mProdPayExpID=cursor.mLevyID;
								break;
							}
						}
					}
				}
				else
				{
					// Payment
					if (mPaymentTypeID>0)
					{
						SdlPaymentType[] lPaymentTypes=SdlPaymentTypes.mPaymentTypes;
						foreach (SdlPaymentType cursor in lPaymentTypes)
						{
							if (cursor.PaymentTypeID==mPaymentTypeID)
							{
								mIsTaxable=false;
								// Payments are never taxable. getGLCodeID takes the product,
								// payment type, expense type and levy ID in that order, with -1
								// for the unused ones.
								mGLCodeID=SdlGLCode.getGLCodeID(-1, cursor.PaymentTypeID, -1, -1);
								mProdPayExpID=cursor.PaymentTypeID;
								break;
							}
						}
					}
					else if (mExpenseTypeID>0)
					{
						SdlExpenseType[] lExpenseTypes=SdlExpenseTypes.mExpenseTypes;
						foreach (SdlExpenseType cursor in lExpenseTypes)
						{
							if (cursor.ExpenseTypeID==mExpenseTypeID)
							{
								mIsTaxable=cursor.IsTaxable;
								mGLCodeID=SdlGLCode.getGLCodeID(-1, -1, cursor.ExpenseTypeID, -1);
								mProdPayExpID=cursor.ExpenseTypeID;
								break;
							}
						}
					}
				}

				// The GL code is loaded before addTransaction, because that method reads mGLCode
				// for the default account and the GL account field.
				if (mGLCodeID>0)
				{
					mGLCode.load(mGLCodeID);

					if (SdlGLCode.getGLAccount(mGLCode.GLCodeID).Trim()!="")
					{
						// Payments are dated by their creation date, and all other types by their
						// effective date. The folio is cut to 7 characters, which leaves "-1"
						// intact for the CASH01 check.
						addTransaction(mTransactionID, mProdPayExpID, mIsCharge, mIsLevy, mPaymentTypeID>0 ? mDateCreated : mDateEff, getSubstring(mFolio,7), mAmount, mIsTaxable ? 1 : 0, mVatAmount, mID, mDesc);
						// When a reversal is set up, a second row posts the same transaction with
						// the amount and VAT negated, for example 150.00 and 19.57 become -150.00
						// and -19.57, and the GL code's reverse account as the folio.
						if (mGLCode.GenerateReversal)
						{
							addTransaction(mTransactionID, mProdPayExpID, mIsCharge, mIsLevy, mPaymentTypeID>0 ? mDateCreated : mDateEff, getSubstring(mGLCode.ReverseAccount,7), mAmount*-1, mIsTaxable ? 1 : 0, mVatAmount*-1, mID, mDesc);
						}
					}

				}
			}
			myRdr.Close();
		}

		/// <summary>
		/// Writes one total row for each GL account (and each account ID when grouping) whose
		/// summed amount is not zero, plus a negated row when that GL code has a reversal set up.
		/// Every row is dated with the reconciliation date, not with the transaction dates.
		/// </summary>
		private void getSummarisedTransactionInfo(string pSQLstr, OleDbConnection myConn)
		{
			string mGLString="";
			string mGLAccountDescription="";
			string mDefaultAccount="";
			string mSQL="";
			string mFolio="-1";
			int mProductID=-1;
			int mLevyID=-1;
			int mPaymentTypeID=-1;
			int mExpenseTypeID=-1;
			int mAccountID=-1;

			bool mIsCharge=false;
			bool mIsLevy=false;

			decimal mAmount=new decimal(0);

			decimal mVatAmount=new decimal(0);

			// The four TOP 1 subqueries pick one product, levy, payment type and expense type ID
			// linked to the same GL account. These IDs decide whether the total counts as a charge
			// and which GL code to reload for the reversal check. Column 8 is the sum of the five
			// tax columns.
			mSQL="SELECT SdlGLCodes.GLAccount, SdlGLCodes.GLAccountDescription, SdlGLCodes.DefaultAccount,"+
				"(SELECT TOP 1 SdlGLCodes_1.ProductID FROM SdlGLCodes AS SdlGLCodes_1 WHERE (GLAccount = SdlGLCodes.GLAccount)) AS Expr1,"+
				"(SELECT TOP 1 SdlGLCodes_2.LevyID FROM SdlGLCodes AS SdlGLCodes_2 WHERE (GLAccount = SdlGLCodes.GLAccount)) AS Expr2,"+
				"(SELECT TOP 1 SdlGLCodes_3.PaymentTypeID FROM SdlGLCodes AS SdlGLCodes_3 WHERE (GLAccount = SdlGLCodes.GLAccount)) AS Expr3,"+
				"(SELECT TOP 1 SdlGLCodes_4.ExpenseTypeID FROM SdlGLCodes AS SdlGLCodes_4 WHERE (GLAccount = SdlGLCodes.GLAccount)) AS Expr4,"+
				"SUM(SdTransactions.Amount) AS Expr5,"+
				"SUM((SdTransactions.Tax1 + SdTransactions.Tax2 + SdTransactions.Tax3 + SdTransactions.Tax4 + SdTransactions.Tax5)) AS Expr6";
			// The AccountID column is added to both SELECT and GROUP BY, so each column stays in
			// the same position and column 9 exists only in grouped mode.
			if (mGroupAccounts) mSQL+=",SdTransactions.AccountID";
			mSQL+=" FROM SdlGLCodes"+pSQLstr+
				" GROUP BY SdlGLCodes.GLAccount, SdlGLCodes.GLAccountDescription, SdlGLCodes.DefaultAccount";
			if (mGroupAccounts) mSQL+=",SdTransactions.AccountID";
			// Totals that net to zero, for example a charge of 200 and its reversal of -200,
			// produce no row.
			mSQL+=" HAVING (SUM(SdTransactions.Amount) <> 0)"+
				" ORDER BY SdlGLCodes.GLAccount";
			OleDbCommand myCmd=new OleDbCommand(mSQL, myConn);
			myCmd.Parameters.Add("DateChanged", OleDbType.Date).Value=mReconDate;
			OleDbDataReader myRdr=myCmd.ExecuteReader();
			while(myRdr.Read())
			{
				Application.DoEvents();
				mGLString=SdlDB.SQLGetString(myRdr,0);
				mGLAccountDescription=SdlDB.SQLGetString(myRdr,1);
				mDefaultAccount=SdlDB.SQLGetString(myRdr,2);
				mProductID=SdlDB.SQLGetId(myRdr,3);
				mLevyID=SdlDB.SQLGetId(myRdr,4);
				mPaymentTypeID=SdlDB.SQLGetId(myRdr,5);
				mExpenseTypeID=SdlDB.SQLGetId(myRdr,6);
				mAmount=myRdr.GetDecimal(7);
				mVatAmount=myRdr.GetDecimal(8);
				// In grouped mode, rows with an account post to that account's number; rows
				// without an account, which have a null AccountID, post to the guest control
				// account.
				if (mGroupAccounts)
				{
					mAccountID=SdlDB.SQLGetId(myRdr,9);
					if (mAccountID>0) mFolio=SdlAccount.getAccountNumber(mAccountID);
					else mFolio=SdlVenues.ActiveVenue.PastelGuestControlAccount;
				}
				else
				{
					mFolio=SdlVenues.ActiveVenue.PastelDebtorControlAccount;
				}
				// A total counts as a charge when its GL account is linked to any product or levy;
				// charge totals go to the Sales file and all others to the Receipts file.
				if ((mProductID>0) || (mLevyID>0))
				{
					mIsCharge=true;
					mIsLevy=true;
				}
				else
				{
					mIsCharge=false;
				}

				// Totals for a blank GL account are not written. The VAT type is 1 whenever the
				// summed VAT is not zero.
				if (mGLString!=string.Empty)
				{
					addSummarisedTransaction(mIsCharge, mIsLevy, getSubstring(mFolio,7), mAmount, mVatAmount!=0 ? 1 : 0, mVatAmount, mGLString, mGLAccountDescription, mDefaultAccount);
					int lGLCodeID=-1;
					// The GL code is looked up in the same order of priority as in the detailed
					// export: product, levy, payment type, then expense type.
					if (mProductID>0) lGLCodeID=SdlGLCode.getGLCodeID(mProductID, -1, -1, -1);
					else if (mLevyID>0) lGLCodeID=SdlGLCode.getGLCodeID(-1, -1, -1, mLevyID);
					else if (mPaymentTypeID>0) lGLCodeID=SdlGLCode.getGLCodeID(-1, mPaymentTypeID, -1, -1);
					else if (mExpenseTypeID>0) lGLCodeID=SdlGLCode.getGLCodeID(-1, -1, mExpenseTypeID, -1);
					if (lGLCodeID>0) mGLCode.load(lGLCodeID);
					if (lGLCodeID>0 && mGLCode.GenerateReversal)
					{
						addSummarisedTransaction(mIsCharge, mIsLevy, getSubstring(mGLCode.ReverseAccount,7), mAmount*-1, mVatAmount!=0 ? 1 : 0, mVatAmount*-1, mGLString, mGLAccountDescription, mDefaultAccount);
					}
				}
			}
			myRdr.Close();
		}

		/// <summary>
		/// Turns a month into a financial period number from 1 to 12, counted from the month after
		/// the venue's year-end month. For example, with a year end of 2, March gives 3-2 = 1,
		/// February gives 2+12-2 = 12 and January gives 11.
		/// </summary>
		private int getPeriod(DateTime pEffDate)
		{
			int mPeriod;
			if (pEffDate.Month<=SdlVenues.ActiveVenue.YearEnd)
			{
				mPeriod=pEffDate.Month+12-SdlVenues.ActiveVenue.YearEnd;
			}
			else
			{
				mPeriod=pEffDate.Month-SdlVenues.ActiveVenue.YearEnd;
			}
			return mPeriod;
		}

		/// <summary>
		/// Fills the transaction buffer from one row and writes it. The current mGLCode supplies
		/// the default account and the GL account, so the caller must load the matching GL code
		/// first.
		/// </summary>
		private void addTransaction(int pTranID, int pProdPayExpID, bool pIsCharge, bool pIsLevy, DateTime pEffDate, string pFolio, decimal pAmount, int pVatType, decimal pVatAmount, int pFromFolio, string pDesc)
		{
			// Casual sales arrive with folio "-1" and are posted to the fixed CASH01 folio.
			if (pFolio=="-1")
			{
				pFolio="CASH01";
			}

			// The date is written as dd/MM/yyyy, with day and month padded to two digits by
			// alterDate.
			mTransactionCursor.tInfo01=getPeriod(pEffDate);
			mTransactionCursor.tInfo02=alterDate(pEffDate.Day)+"/"+alterDate(pEffDate.Month)+"/"+pEffDate.Year;
			// The type is "G" only for levies, because only levy rows arrive with both flags set;
			// all other rows are "D". The type also sets the width of the account field: 7
			// characters for "G", 6 for "D".
			if ((pIsCharge) && (pIsLevy))
			{
				mTransactionCursor.tInfo03="G";
			}
			else
			{
				mTransactionCursor.tInfo03="D";
			}

			// A non-blank default account on the GL code takes the place of the folio as the
			// posting account.
			if (mGLCode.DefaultAccount.Trim()!="")
			{
				if (mTransactionCursor.tInfo03=="G") mTransactionCursor.tInfo04=getSubstring(mGLCode.DefaultAccount, 7);
				else mTransactionCursor.tInfo04=getSubstring(mGLCode.DefaultAccount, 6);
			}
			else
			{
				if (mTransactionCursor.tInfo03=="G") mTransactionCursor.tInfo04=getSubstring(pFolio.ToUpper(), 7);
				else mTransactionCursor.tInfo04=getSubstring(pFolio.ToUpper(), 6);
			}

			// The upper-case folio is always written here as the reference, cut to 8 characters,
			// even when the default account replaced it above.
			mTransactionCursor.tInfo05=getSubstring(pFolio.ToUpper(),8);
			// When there is a positive reservation ID, it is put in front of the description, so
			// ID 1234 with the comment "Room" gives "1234 - Room"; the result is cut to 36
			// characters.
			if (pFromFolio>0)
			{
				string lTemp=pFromFolio+" - "+pDesc;
				mTransactionCursor.tInfo06=getSubstring(lTemp,36);
			}
			else
			{	
				mTransactionCursor.tInfo06=getSubstring(pDesc,36);
			}
			mTransactionCursor.tInfo07=pAmount;
			mTransactionCursor.tInfo08=pVatType;
			mTransactionCursor.tInfo09=pVatAmount;
			mTransactionCursor.tInfo11="";
			// The GL account is fetched again by the loaded code's ID and cut to 7 characters. The
			// amount is written both in tInfo07 and in tInfo18.
			mTransactionCursor.tInfo12=getSubstring(SdlGLCode.getGLAccount(mGLCode.GLCodeID), 7);
			mTransactionCursor.tInfo13=new decimal(0);
			mTransactionCursor.tInfo14=new decimal(0);
			mTransactionCursor.tInfo15=0;
			mTransactionCursor.tInfo16=0;
			mTransactionCursor.tInfo17=new decimal(0);
			mTransactionCursor.tInfo18=pAmount;
			// Charges leave this field empty; payments and expenses get "A". The same flag chooses
			// the Sales or Receipts writer below.
			if (pIsCharge)
			{
				mTransactionCursor.tInfo10="";
			}
			else
			{
				mTransactionCursor.tInfo10="A";
			}
			if (pIsCharge)
			{
				writeTransactionFile(mChargeSR);
			}
			else
			{
				writeTransactionFile(mPaymentSR);
			}
		}

		/// <summary>
		/// Writes one total row. Unlike addTransaction, it takes the GL account, description and
		/// default account as parameters instead of reading mGLCode.
		/// </summary>
		private void addSummarisedTransaction(bool pIsCharge, bool pIsLevy, string pFolio, decimal pAmount, int pVatType, decimal pVatAmount, string pGLAccount, string pGLAccountDescription, string pGLDefaultAccount)
		{
			// Totals have no date of their own, so both the period and the date come from the
			// reconciliation date.
			mTransactionCursor.tInfo01=getPeriod(mReconDate);
			mTransactionCursor.tInfo02=alterDate(mReconDate.Day)+"/"+alterDate(mReconDate.Month)+"/"+mReconDate.Year;
			// For totals that are not levies, the type depends on the mode: "D" when grouping by
			// account, "G" when posting to the debtor control account.
			if ((pIsCharge) && (pIsLevy))
			{
				mTransactionCursor.tInfo03="G";
			}
			else
			{
				if (mGroupAccounts) mTransactionCursor.tInfo03="D";
				else mTransactionCursor.tInfo03="G";
			}

			// The account and reference fields follow the same rules as in addTransaction; the
			// description is the GL account's description, cut to 36 characters.
			if (pGLDefaultAccount.Trim()!="")
			{
				if (mTransactionCursor.tInfo03=="G") mTransactionCursor.tInfo04=getSubstring(pGLDefaultAccount, 7);
				else mTransactionCursor.tInfo04=getSubstring(pGLDefaultAccount, 6);
			}
			else
			{
				if (mTransactionCursor.tInfo03=="G") mTransactionCursor.tInfo04=getSubstring(pFolio.ToUpper(), 7);
				else mTransactionCursor.tInfo04=getSubstring(pFolio.ToUpper(), 6);
			}

			mTransactionCursor.tInfo05=getSubstring(pFolio.ToUpper(),8);
			mTransactionCursor.tInfo06=getSubstring(pGLAccountDescription,36);
			mTransactionCursor.tInfo07=pAmount;
			mTransactionCursor.tInfo08=pVatType;
			mTransactionCursor.tInfo09=pVatAmount;
			mTransactionCursor.tInfo11="";
			mTransactionCursor.tInfo12=getSubstring(pGLAccount,7);
			mTransactionCursor.tInfo13=new decimal(0);
			mTransactionCursor.tInfo14=new decimal(0);
			mTransactionCursor.tInfo15=0;
			mTransactionCursor.tInfo16=0;
			mTransactionCursor.tInfo17=new decimal(0);
			mTransactionCursor.tInfo18=pAmount;
			if (pIsCharge)
				mTransactionCursor.tInfo10="";
			else
				mTransactionCursor.tInfo10="A";
			if (pIsCharge)
				writeTransactionFile(mChargeSR);
			else
				writeTransactionFile(mPaymentSR);
		}

		/// <summary>
		/// Writes the 44 fields as one line, each wrapped in double quotes and separated by commas,
		/// for example "A","B". Values are written as they stand between the quotes.
		/// </summary>
		private void writeCustomerFile()
		{
			mCustomerSR.WriteLine("\""+mCustomerCursor.tInfo01+stringQuotes()+mCustomerCursor.tInfo02+stringQuotes()+mCustomerCursor.tInfo031+stringQuotes()+mCustomerCursor.tInfo032+stringQuotes()+mCustomerCursor.tInfo033+stringQuotes()+mCustomerCursor.tInfo034+stringQuotes()+mCustomerCursor.tInfo035+
				stringQuotes()+mCustomerCursor.tInfo04+stringQuotes()+mCustomerCursor.tInfo05+stringQuotes()+mCustomerCursor.tInfo06+stringQuotes()+mCustomerCursor.tInfo07+stringQuotes()+mCustomerCursor.tInfo08+stringQuotes()+mCustomerCursor.tInfo09+stringQuotes()+mCustomerCursor.tInfo10+stringQuotes()+
				mCustomerCursor.tInfo111+stringQuotes()+mCustomerCursor.tInfo112+stringQuotes()+mCustomerCursor.tInfo113+stringQuotes()+mCustomerCursor.tInfo114+stringQuotes()+mCustomerCursor.tInfo115+stringQuotes()+mCustomerCursor.tInfo12+stringQuotes()+mCustomerCursor.tInfo13+stringQuotes()+mCustomerCursor.tInfo14+
				stringQuotes()+mCustomerCursor.tInfo15+stringQuotes()+mCustomerCursor.tInfo16+stringQuotes()+mCustomerCursor.tInfo17+stringQuotes()+mCustomerCursor.tInfo18+stringQuotes()+mCustomerCursor.tInfo19+stringQuotes()+mCustomerCursor.tInfo20+stringQuotes()+mCustomerCursor.tInfo211+
				stringQuotes()+mCustomerCursor.tInfo212+stringQuotes()+mCustomerCursor.tInfo213+stringQuotes()+mCustomerCursor.tInfo214+stringQuotes()+mCustomerCursor.tInfo215+stringQuotes()+mCustomerCursor.tInfo22+stringQuotes()+mCustomerCursor.tInfo23+stringQuotes()+mCustomerCursor.tInfo24+
				stringQuotes()+mCustomerCursor.tInfo25+stringQuotes()+mCustomerCursor.tInfo26+stringQuotes()+mCustomerCursor.tInfo27+stringQuotes()+mCustomerCursor.tInfo28+stringQuotes()+mCustomerCursor.tInfo29+stringQuotes()+mCustomerCursor.tInfo30+stringQuotes()+
				mCustomerCursor.tInfo31+stringQuotes()+mCustomerCursor.tInfo32+"\"");
		}

		/// <summary>
		/// Writes the 18 transaction fields to the given writer in the same quoted format; decimals
		/// and ints use their default ToString form.
		/// </summary>
		private void writeTransactionFile(System.IO.StreamWriter sr)
		{
			sr.WriteLine("\""+mTransactionCursor.tInfo01+stringQuotes()+mTransactionCursor.tInfo02+stringQuotes()+mTransactionCursor.tInfo03+stringQuotes()+mTransactionCursor.tInfo04+stringQuotes()+mTransactionCursor.tInfo05+stringQuotes()+mTransactionCursor.tInfo06+stringQuotes()+mTransactionCursor.tInfo07+stringQuotes()+mTransactionCursor.tInfo08+stringQuotes()+mTransactionCursor.tInfo09+stringQuotes()+mTransactionCursor.tInfo10+stringQuotes()+
				mTransactionCursor.tInfo11+stringQuotes()+mTransactionCursor.tInfo12+stringQuotes()+mTransactionCursor.tInfo13+stringQuotes()+mTransactionCursor.tInfo14+stringQuotes()+mTransactionCursor.tInfo15+stringQuotes()+mTransactionCursor.tInfo16+stringQuotes()+mTransactionCursor.tInfo17+stringQuotes()+mTransactionCursor.tInfo18+"\"");
		}

		/// <summary>
		/// Trims the value, cuts it to at most the given length and trims again. For example, "
		/// Smith Jones " with length 6 becomes "Smith Jones", then "Smith ", then "Smith". A null
		/// argument throws a NullReferenceException at the first Trim.
		/// </summary>
		private string getSubstring(string tStr, int lenght)
		{
			if (tStr.Trim().Length>lenght)
			{
				return (tStr.Trim()).Substring(0,lenght).Trim();
			}
			else
			{
				return tStr.Trim();
			}
		}

		/// <summary>
		/// The separator between quoted fields: a closing quote, a comma and an opening quote.
		/// </summary>
		private string stringQuotes()
		{
			return "\",\"";
		}

		/// <summary>
		/// Pads a value below 10 with a leading zero, so 7 gives "07" and 12 gives "12"; this is
		/// used for the day, month, hour, minute and second.
		/// </summary>
		private string alterDate(int pDte)
		{
			if (pDte<10)
			{
				return "0"+pDte;
			}
			else
			{
				return ""+pDte;
			}
		}

		// poulate string  for charges
		public string getChargesSQL(bool pIsDayEnd)
		{
			// Selects product rows that are either not cancelled or were cancelled after the bound
			// date, so a cancellation after the reconciliation date does not remove the charge
			// from this run.
			string pSQLstr=" WHERE SdTransactions.ProductID IS NOT NULL AND (SdTransactions.Cancel_TransactionID IS NULL OR (SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged>?))";
			// A day-end export filters on the sales reconciliation ID, and any other export
			// filters on the month-end ID; mReconID is written directly into the SQL text.
			if (pIsDayEnd) pSQLstr+=" AND SdTransactions.SalesReconID=" + mReconID; else pSQLstr+=" AND SdTransactions.MonthEndID=" + mReconID;
			return pSQLstr;
		}

		// poulate string  for Levies
		public string getLeviesSQL(bool pIsDayEnd)
		{
			string pSQLstr=" WHERE SdTransactions.LevyID IS NOT NULL AND (SdTransactions.Cancel_TransactionID IS NULL OR (SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged>?))";
			if (pIsDayEnd) pSQLstr+=" AND SdTransactions.SalesReconID=" + mReconID; else pSQLstr+=" AND SdTransactions.MonthEndID=" + mReconID;
			return pSQLstr;
		}

		// poulate string  for Expenses
		public string getExpensesSQL(bool pIsDayEnd)
		{
			string pSQLstr=" WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.Cancel_TransactionID IS NULL OR (SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged>?))";
			if (pIsDayEnd) pSQLstr+=" AND SdTransactions.SalesReconID=" + mReconID; else pSQLstr+=" AND SdTransactions.MonthEndID=" + mReconID;
			return pSQLstr;
		}

		// poulate string  for Payments
		public string getPaymentsSQL(bool pIsDayEnd)
		{
			string pSQLstr=" WHERE SdTransactions.PaymentTypeID IS NOT NULL AND (SdTransactions.Cancel_TransactionID IS NULL OR (SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged>?))";
			if (pIsDayEnd) pSQLstr+=" AND SdTransactions.SalesReconID=" + mReconID; else pSQLstr+=" AND SdTransactions.MonthEndID=" + mReconID;
			return pSQLstr;
		}

		// pExported = false - get only non-exported transactions which were reversed
		// pExported = true - get only exported transactions which were reversed
		public string getReversalsSQL(bool pExported, bool pIsDayEnd)
		{
			string mLastStatement;
			if (pIsDayEnd)
			{
				// Cancelled rows changed on or before the bound date within this run. The subquery
				// finds the partner row named by Cancel_TransactionID and checks that it points
				// back to this row and belongs to a different run.
				mLastStatement=" WHERE SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged<=? AND SdTransactions.SalesReconID=" + mReconID;
				if (pExported)
				{
					// In exported mode, only rows whose partner was posted in another run are
					// kept.
					mLastStatement+=" AND SdTransactions.TransactionID IN (SELECT c.Cancel_TransactionID FROM SdTransactions c WHERE c.TransactionID=SdTransactions.Cancel_TransactionID AND c.SalesReconID IS NOT NULL AND c.SalesReconID<>" + mReconID+ ")";
				}
				else
				{
					// In non-exported mode, the negative rows whose partner is not in another run
					// are kept instead.
					mLastStatement+=" AND SdTransactions.Amount<0 AND SdTransactions.TransactionID NOT IN (SELECT c.Cancel_TransactionID FROM SdTransactions c WHERE c.TransactionID=SdTransactions.Cancel_TransactionID AND c.SalesReconID IS NOT NULL AND c.SalesReconID<>" + mReconID+ ")";
				}
			}
			else
			{
				mLastStatement=" WHERE SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.DateChanged<=? AND SdTransactions.MonthEndID=" + mReconID;
				if (pExported)
				{
					mLastStatement+=" AND SdTransactions.TransactionID IN (SELECT c.Cancel_TransactionID FROM SdTransactions c WHERE c.TransactionID=SdTransactions.Cancel_TransactionID AND c.MonthEndID IS NOT NULL AND c.MonthEndID<>" + mReconID+ ")";
				}
				else
				{
					mLastStatement+=" AND SdTransactions.Amount<0 AND SdTransactions.TransactionID NOT IN (SELECT c.Cancel_TransactionID FROM SdTransactions c WHERE c.TransactionID=SdTransactions.Cancel_TransactionID AND c.MonthEndID IS NOT NULL AND c.MonthEndID<>" + mReconID+ ")";
				}
			}
			return mLastStatement;
		}
	}
}
