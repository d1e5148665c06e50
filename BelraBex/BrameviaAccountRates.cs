/*
 * Keeps one account's agent rate rows from SdlAgentRates in an array of structs, which the
 * constructor loads when the account id is positive. insertRate and removeRate edit that array in
 * memory, with one entry per rate name. save then replaces all of the account's rows in one
 * transaction, after giving every entry a fresh AgentRateID from SdlSequence. Static helpers read
 * one row's Commission or CommDeducted straight from the table, and fixAgentRates adds a
 * zero-commission rate for reservation rate names missing from their agent account.
 */
namespace BelraBex {
	using System;
	using System.Windows.Forms;
	using JalvaVel;
	using System.Data.OleDb;

	#region BrameviaAccountRates Class

	public class BrameviaAccountRates {

		#region Member Variables

		/// <summary>
		/// -1 means no account; save returns false for any id of zero or less.
		/// </summary>
		private int mAccountID = -1;
		/// <summary>
		/// Null stands for no rates; AgentRates hands out this same array, so callers who change
		/// its elements change this object.
		/// </summary>
		private AccountRatesInfo [] mAccountRates = null;
		public struct AccountRatesInfo {
			public int mAgentRateID;
			public int mAccountID;
			public int mRateNameID;
			public bool mCommDeducted;
			public double mCommission;
		}
		#endregion

		#region Indexer

		public int AccountID{
			get {return mAccountID;}
			set {mAccountID = value;}
		}
		public BrameviaAccountRates.AccountRatesInfo [] AgentRates{
			get {return mAccountRates;}
		}
		#endregion

		/// <summary>
		/// Non-positive ids skip loading and leave AccountID at -1, so such an object can only be
		/// saved after AccountID is set.
		/// </summary>
		public BrameviaAccountRates(int accountID){
			if (accountID > 0) loadAll(accountID);
		}
		private bool loadAll(int accountID){
			int	wCtr = 0,wLoop;
			if (! SdlDB.Active)	return false;

			OleDbConnection wConn = SdlDB.newConnection();
			mAccountID = accountID;
			string wWhere = "WHERE AccountID=" + accountID;
			try {
				wCtr = SdlDB.countRows("SdlAgentRates",wWhere,wConn);
				if (wCtr > 0) {
					mAccountRates = new BrameviaAccountRates.AccountRatesInfo[wCtr];
					string wQuery = "SELECT AgentRateID,AccountID,RateNameID,CommDeducted,Commission FROM SdlAgentRates " + wWhere;
					OleDbCommand wCom = new OleDbCommand(wQuery, wConn);
					wConn.Open();
					OleDbDataReader wReader =  wCom.ExecuteReader();
					wLoop = 0;
					while (wReader.Read()){
						// Guards the fixed-size array if rows were added after the count: extra
						// rows are dropped, and if fewer rows come back the last entries stay
						// zeroed.
						if (wLoop >= wCtr) break;
						this.mAccountRates[wLoop].mAgentRateID = wReader.GetInt32(0);
						this.mAccountRates[wLoop].mAccountID = wReader.GetInt32(1);
						this.mAccountRates[wLoop].mRateNameID = wReader.GetInt32(2);
						mAccountRates[wLoop].mCommDeducted = wReader.GetBoolean(3);
						// Note  1: db uses float, we use the c# double for all floats.
						float wFlt = wReader.GetFloat(4);
						// Widening keeps the float's exact binary value, so a stored 0.1 comes
						// back as about 0.100000001490116 rather than 0.1.
						mAccountRates[wLoop].mCommission  = Convert.ToDouble(wFlt);
						wLoop += 1;
					}
					wReader.Close();
					wConn.Close();
				}
			} catch (System.Exception e) {
				wConn.Close();
				throw new System.Exception("Could not load the Agent's Rate Info for AccountID=" + accountID, e);
			}
			return wCtr > 0;
		}
		/// <summary>
		/// Deletes every row for the account and inserts the array back, returning the result of
		/// the last insert; a null or empty array still deletes the rows and commits, but returns
		/// false.
		/// </summary>
		public bool save() {
			bool wSaved = false;
			int wLoop;
			string wSQL;
			OleDbCommand wCommand;
			OleDbTransaction wTrans;
			OleDbConnection wConn = SdlDB.newConnection();
			if (! SdlDB.Active)	return false;

			if (this.mAccountID  <= 0) return false;

			try {
				wSQL = "DELETE FROM SdlAgentRates WHERE AccountID=" + mAccountID;
				wConn.Open();
				if (mAccountRates != null){
					for(wLoop= 0;wLoop < mAccountRates.Length;wLoop++){
						// Ids are drawn before the transaction begins, so each save renumbers
						// every row and the sequence advances even when the later writes fail.
						mAccountRates[wLoop].mAgentRateID = SdlSequence.getNextValue(wConn,"SdlAgentRates");
					}
				}
				// The delete and all inserts share this transaction; on an exception the
				// connection is closed before Commit, which rolls the pending transaction back, so
				// the old rows stay.
				wTrans = wConn.BeginTransaction();
				wCommand	= new OleDbCommand(wSQL,wConn,wTrans);
				wCommand.ExecuteNonQuery();


				if (mAccountRates != null){
					for(wLoop= 0;wLoop < mAccountRates.Length;wLoop++){
						wSQL = "INSERT INTO SdlAgentRates "
							+"(AgentRateID,AccountID,RateNameID,CommDeducted,Commission) VALUES ("
							+ mAccountRates[wLoop].mAgentRateID
							+ "," + mAccountID
							+ "," + mAccountRates[wLoop].mRateNameID
							+ ","+ SdlDB.SQLBoolean(mAccountRates[wLoop].mCommDeducted)
							+ "," + mAccountRates[wLoop].mCommission.ToString(System.Globalization.CultureInfo.InvariantCulture)
							+ ")";
						wCommand	= new OleDbCommand(wSQL,wConn,wTrans);
						wSaved = wCommand.ExecuteNonQuery() > 0;

					}
				}
				wTrans.Commit();
				wConn.Close();
	
			} catch (System.Exception e) {
				wConn.Close();
				throw new System.Exception("Error saving Rates for AccountID" + mAccountID,e);
			}

			return wSaved;
		}
		/// <summary>
		/// Returns false for a rate name of zero or less and true otherwise; an already present
		/// rate name keeps its existing entry unchanged. A new one grows the array by copying into
		/// one a slot longer, e.g. three entries become four with the new one last.
		/// </summary>
		public bool insertRate(BrameviaAccountRates.AccountRatesInfo pRateInfo){
			int wLoop;
			bool wFound = false;

			if (pRateInfo.mRateNameID <= 0) return false;
			if (mAccountRates == null) {
				mAccountRates  = new BrameviaAccountRates.AccountRatesInfo[1];
				this.mAccountRates[0] = pRateInfo;
			} else {
				for(wLoop=0;wLoop<mAccountRates.Length;wLoop++){
					if (mAccountRates[wLoop].mRateNameID == pRateInfo.mRateNameID){
						wFound = true;
						break;
					}
				}
				if (wFound == false){
					BrameviaAccountRates.AccountRatesInfo[] wTarget;
					wTarget = new BrameviaAccountRates.AccountRatesInfo[mAccountRates.Length+1];
					for(wLoop=0;wLoop<mAccountRates.Length;wLoop++){
						wTarget[wLoop] = this.mAccountRates[wLoop];
					}
					wTarget[wTarget.Length-1] = pRateInfo;
					this.mAccountRates = wTarget;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns whether an entry was removed; an empty array is also set to null and reports
		/// true.
		/// </summary>
		public bool removeRate(int rateNameID){
			bool wRemoved = false;
			if (mAccountRates == null) return false;
			// A single remaining entry is cleared only when it holds the rate name.
			if (mAccountRates.Length <= 1){
				if (mAccountRates.Length == 1 && mAccountRates[0].mRateNameID != rateNameID) return false;
				mAccountRates = null;
				return true;
			}
			// The target is one shorter, so it assumes the rate name occurs at most once; when it
			// does not occur the copy stops at the target's end and nothing is removed.
			AccountRatesInfo[] wTarget = new AccountRatesInfo[mAccountRates.Length-1];
			int wSrc,wTar;
			for (wSrc = wTar = 0; wSrc < mAccountRates.Length;wSrc++) {
				if (mAccountRates[wSrc].mRateNameID != rateNameID){
					if (wTar < wTarget.Length) wTarget[wTar] =  mAccountRates[wSrc];
					wTar++;
				} else {
					wRemoved = true;
				}
			}
			if (wRemoved) mAccountRates = wTarget;
			return wRemoved;

		}

		/// <summary>
		/// agentID is matched against AccountID. Non-positive ids return 0 without a query;
		/// ExecuteScalar gives the first column of the first row, so a missing row or a null
		/// Commission also returns 0.
		/// </summary>
		public static double getCommPercentage(int agentID,int rateNameID) {
			double wPct = 0.0;
			if (agentID <= 0) return wPct;
			if (rateNameID <= 0) return wPct;
			OleDbConnection wCon = SdlDB.newConnection();
			string wQuery = "SELECT Commission FROM SdlAgentRates WHERE AccountID=" 
				+ agentID
				+ " AND RateNameID=" + rateNameID;
			object wRV = null;
			try {
				wCon.Open();
				OleDbCommand wCmd = new OleDbCommand(wQuery,wCon);
				wRV = wCmd.ExecuteScalar();
				if (wRV != System.DBNull.Value  && wRV != null ) wPct = Convert.ToDouble(wRV);
				wCon.Close();
			}catch (System.Exception e) {
				wCon.Close();
				throw new System.Exception ("Could not get the commission percentage",e);
			}
			return wPct;

		}
		/// <summary>
		/// Same lookup as getCommPercentage on the CommDeducted column; non-positive ids, no row or
		/// a null value return false.
		/// </summary>
		public static bool getCommDeducted(int agentID,int rateNameID) {
			bool wDeducted = false;
			object wRV = null;

			if (agentID <= 0) return wDeducted;
			if (rateNameID <= 0) return wDeducted;
			string wQuery = "SELECT CommDeducted FROM SdlAgentRates WHERE AccountID=" 
				+ agentID
				+ " AND RateNameID=" + rateNameID;
			OleDbConnection wCon = SdlDB.newConnection();
			try {
				wCon.Open();
				OleDbCommand wCmd = new OleDbCommand(wQuery,wCon);
				wRV = wCmd.ExecuteScalar();
				if (wRV != System.DBNull.Value && wRV != null ) wDeducted = Convert.ToBoolean(wRV);
				wCon.Close();
			} catch ( System.Exception e) {
				wCon.Close();
				throw new System.Exception ("Could not get the commission deducted value", e);
			}
			return wDeducted;

		}
		/**************************************************************************
		'** Used to correct the RatesNameIDs for previous reservations.
		'** Rate names can be deleted, it is best to set to the default rate name.
		'**************************************************************************/
		public static void fixAgentRates() {
			if (! SdlDB.Active)	return;

			OleDbConnection wConn = SdlDB.newConnection();
			string wSQL;
			try {
				wConn.Open();
				wSQL = @"UPDATE SdReservations SET RateNameID=" 
						 + SdlDB.SQLSetIdStr(SdlVenues.ActiveVenue.DefaultRateNameID)
						 + " WHERE RateNameID IS NULL";
				OleDbCommand wCom = new OleDbCommand(wSQL,wConn);
				wCom.ExecuteNonQuery();

				// Selects each distinct pair of rate name and agent account where a reservation
				// uses a rate name not found among that account's SdlAgentRates rows.
				wSQL = "SELECT RateNameID,Other_AccountID FROM SdReservations "
					 + "WHERE (RateNameID NOT IN (SELECT RateNameID FROM SdlAgentRates WHERE "
					 + "AccountID = SdReservations.Other_AccountID)) AND (Other_AccountID "
					 + "IS NOT NULL) AND (RateNameID IS NOT NULL) "
					 + "GROUP BY RateNameID, Other_AccountID";

				wCom = new OleDbCommand(wSQL,wConn);
				OleDbDataReader wReader = wCom.ExecuteReader();
				while (wReader.Read()){
					doFix(wReader.GetInt32(0),wReader.GetInt32(1));
				}
				wReader.Close();
				wConn.Close();

			} catch(System.Exception e) {
				wConn.Close();
				throw new System.Exception("Could not fix the Agent Rates",e);
			}
		}


		/// <summary>
		/// Loads the account's rates, adds the rate name with commission 0 and not deducted, and
		/// saves; save replaces the -1 AgentRateID, and an existing entry for the name is left as
		/// it is.
		/// </summary>
		private static void doFix(int rateNameID,int accountID){
			AccountRatesInfo wAccInfo;

			BrameviaAccountRates wAccRates = new BrameviaAccountRates(accountID);
			wAccInfo.mAccountID = accountID;
			wAccInfo.mAgentRateID = -1;
			wAccInfo.mRateNameID = rateNameID;
			wAccInfo.mCommDeducted = false;
			wAccInfo.mCommission = 0.0f;
			wAccRates.AccountID = accountID;
			wAccRates.insertRate(wAccInfo);
			wAccRates.save();
		}
		public bool rateOnAccount(int rateNameID) {
			bool wFound = false;

			if (mAccountRates == null) return false;
			AccountRatesInfo wARI;
			foreach (AccountRatesInfo wEntry in mAccountRates){
				wARI = wEntry;
				if (wARI.mRateNameID == rateNameID){
					wFound = true;
					break;
				}
			}
			return wFound;

		}
	} // end class BrameviaAccountRates
		#endregion

	
}
