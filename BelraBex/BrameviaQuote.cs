/*
 * Keeps one SdQuotes row in memory together with its SdQuoteProducts rows, which are split into
 * two arrays by product kind. The constructor loads the quote when given a positive ID and
 * otherwise fills defaults from the active venue and user. load reads the header and then calls
 * loadProducts once per array. save writes the header and, only if that succeeds, replaces every
 * product row through saveProducts. The static delete removes a quote together with its
 * transaction and product rows, and each method uses its own connection.
 */
using System;
using System.Collections;

using JalvaVel;
using TorbeTec;
using VelreNix;


namespace BelraBex {

  /**********************************************************************************/
  //	BrameviaQuote
  //			Cereated class to manage a SdQuote, subordinate aggregation for Products
  /**********************************************************************************/
  public partial class BrameviaQuote {
    #region "Public properties"
    private int mQuoteID;
    private int mContactID;
    private int mOtherAccID;
    private int mRateNameID;
    private int mUserID;
    private bool mIsActive;
    private bool mIsWaitlist;
    private string mGroupName;
    private string mRemarks;
    private DateTime mDateCreated;
    private DateTime mDateArrival;
    private DateTime mDateDeparture;

    /// <summary>
    /// Holds products for which BrameviaProducts reports accommodation or conference; mProducts
    /// holds every other product. Either array is null rather than empty when there are none.
    /// </summary>
    private BrameviaQuoteProduct[] mAccProducts;
    private BrameviaQuoteProduct[] mProducts;

    public int QuoteID {
      get { return mQuoteID; }
      set { mQuoteID = value; }
    }
    public int ContactID {
      get { return mContactID; }
      set { mContactID = value; }
    }
    public int OtherAccID {
      get { return mOtherAccID; }
      set { mOtherAccID = value; }
    }
    public int RateNameID {
      get { return mRateNameID; }
      set { mRateNameID = value; }
    }
    public int UserID {
      get { return mUserID; }
      set { mUserID = value; }
    }
    public bool IsActive {
      get { return mIsActive; }
      set { mIsActive = value; }
    }
    public bool IsWaitlist {
      get { return mIsWaitlist; }
      set { mIsWaitlist = value; }
    }
    public string GroupName {
      get { return mGroupName; }
      set { mGroupName = value; }
    }
    public string Remarks {
      get { return mRemarks; }
      set { mRemarks = value; }
    }
    /// <summary>
    /// Read-only: set by initialise, by load, and by save when it inserts a new quote.
    /// </summary>
    public DateTime DateCreated {
      get { return mDateCreated; }
    }
    public DateTime DateArrival {
      get { return mDateArrival; }
      set { mDateArrival = value; }
    }
    public DateTime DateDeparture {
      get { return mDateDeparture; }
      set { mDateDeparture = value; }
    }

    public BrameviaQuoteProduct[] AccProducts {
      get { return mAccProducts; }
      set { mAccProducts = value; }
    }
    public BrameviaQuoteProduct[] Products {
      get { return mProducts; }
      set { mProducts = value; }
    }
    #endregion


    #region "CONSTRUCTOR"
    /// <summary>
    /// If load finds no row it returns false, which is ignored here. The quote then has QuoteID -1,
    /// ContactID 0, null strings and DateTime.MinValue dates, and save refuses it because ContactID
    /// is not positive. Exceptions from load propagate out of the constructor.
    /// </summary>
    public BrameviaQuote(int pQuoteID){
      if (pQuoteID > 0) {
        load(pQuoteID);
      } else {
        initialise();
      }
    }
    #endregion


    #region " METHODS "
    public void initialise() {
      mQuoteID = -1;
      mContactID = -1;
      mOtherAccID = -1;
      // Needs SdlVenues.ActiveVenue and SdlUsers.ActiveUser to be available.
      mRateNameID = SdlVenues.ActiveVenue.DefaultReservationRateNameID;
      mUserID = SdlUsers.ActiveUser.UserID;
      mGroupName = "";
      mRemarks = "";
      mIsActive = true;
      mIsWaitlist = false;
      mAccProducts = null;
      mProducts = null;
      mDateCreated = DateTime.Now;
      mDateArrival = DateTime.Now;
      // Departure defaults to one day after arrival; both carry the current time of day, but save
      // stores only their date parts.
      mDateDeparture = DateTime.Now.AddDays(1);
    }

    public bool load(int pQuoteID) {
      bool isOK = false;
      string sql;
      System.Data.OleDb.OleDbCommand dbCd;
      System.Data.OleDb.OleDbDataReader dbReader;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (pQuoteID <= 0) return false;
      if (!JalvaVel.SdlDB.Active) return false;

      // Reset before querying so that a missing row leaves the object marked unsaved.
      mQuoteID = -1;
      try {
        sql = "SELECT TOP 1 QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated FROM SdQuotes WHERE QuoteID=" + pQuoteID.ToString();
        dbConn.Open();
        dbCd = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbReader = dbCd.ExecuteReader();
        if (dbReader.Read()) {
          isOK = true;
          mQuoteID = JalvaVel.SdlDB.SQLGetId(dbReader, 0);					// :QuoteID
          mContactID = JalvaVel.SdlDB.SQLGetId(dbReader, 1);				// :ContactID
          mOtherAccID = JalvaVel.SdlDB.SQLGetId(dbReader, 2);			// :OtherAccID
          mRateNameID = JalvaVel.SdlDB.SQLGetId(dbReader, 3);			// :RateNameID
          mUserID = JalvaVel.SdlDB.SQLGetId(dbReader, 4);					// :UserID
          // Text columns may be NULL and become empty strings, and stored values are trimmed, so
          // surrounding spaces are not kept. Flags and dates are read directly, so NULL in those
          // columns throws.
          if (dbReader.IsDBNull(5)) {						// :GroupName
            mGroupName = "";
          } else {
            mGroupName = dbReader.GetString(5).Trim();
          }
          if (dbReader.IsDBNull(6)) {						// :Remarks
            mRemarks = "";
          } else {
            mRemarks = dbReader.GetString(6).Trim();
          }
          mIsActive = dbReader.GetBoolean(7);					// :IsActive
          mIsWaitlist = dbReader.GetBoolean(8);				// :IsWaitlist
          mDateArrival = dbReader.GetDateTime(9);			// :DateArrival
          mDateDeparture = dbReader.GetDateTime(10);	// :DateDeparture
          mDateCreated = dbReader.GetDateTime(11);		// :DateCreated
        }
        dbReader.Close();
        dbConn.Close();

        // These run even when no header row was read; mQuoteID is then -1 and the product query
        // filters on QuoteID=-1. Each call runs the same query and keeps only its half of the
        // rows.
        mAccProducts = loadProducts(true);
        mProducts = loadProducts(false);

      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not load the Quote", ex);
      }

      return isOK;
    }

    public bool save() {
      bool isOK = false;
      bool isNew = false;
      string sql;
      System.Data.OleDb.OleDbCommand dbCommand;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (!JalvaVel.SdlDB.Active) return false;
      // A quote without a contact is not written and returns false; no ID is taken from the
      // sequence.
      if (mContactID <= 0) return false;

      try {
        if (mQuoteID <= 0) {
          isNew = true;
          // The new ID is assigned before the INSERT executes, so a later save treats the quote as
          // existing.
          mQuoteID = SdlSequence.getNextValue(dbConn, "SdQuotes");
          sql = "INSERT INTO SdQuotes (QuoteID,ContactID,OtherAccID,RateNameID,UserID,GroupName,Remarks,IsActive,IsWaitlist,DateArrival,DateDeparture,DateCreated) VALUES ("
                      + JalvaVel.SdlDB.SQLSetIdStr(mQuoteID)
                      + ","
                      + JalvaVel.SdlDB.SQLSetIdStr(mContactID)
                      + ","
                      + JalvaVel.SdlDB.SQLSetIdStr(mOtherAccID)
                      + ","
                      + JalvaVel.SdlDB.SQLSetIdStr(mRateNameID)
                      + ","
                      + JalvaVel.SdlDB.SQLSetIdStr(mUserID)
                      + ","
                      + VelreNix.Tables.SQLString("SdQuotes", "GroupName", mGroupName, true)  //boolean for NullString
                      + ","
                      + VelreNix.Tables.SQLString("SdQuotes", "Remarks", mRemarks, true)
                      + ","
                      + JalvaVel.SdlDB.SQLBoolean(mIsActive)
                      + ","
                      + JalvaVel.SdlDB.SQLBoolean(mIsWaitlist)
                      + ",?,?,?)"; //DateArrival, DateDeparture, DateCreated
        } else {
          // The UPDATE has only two date placeholders, so DateCreated is never changed after
          // insertion.
          sql = "UPDATE SdQuotes SET ContactID=" + JalvaVel.SdlDB.SQLSetIdStr(mContactID)
             + ",OtherAccID=" + JalvaVel.SdlDB.SQLSetIdStr(mOtherAccID)
             + ",RateNameID=" + JalvaVel.SdlDB.SQLSetIdStr(mRateNameID)
             + ",UserID=" + JalvaVel.SdlDB.SQLSetIdStr(mUserID)
             + ",GroupName=" + VelreNix.Tables.SQLString("SdQuotes", "GroupName", mGroupName, true)
             + ",Remarks=" + VelreNix.Tables.SQLString("SdQuotes", "Remarks", mRemarks, true)
             + ",IsActive=" + JalvaVel.SdlDB.SQLBoolean(mIsActive)
             + ",IsWaitlist=" + JalvaVel.SdlDB.SQLBoolean(mIsWaitlist)
             + ",DateArrival=?,DateDeparture=? WHERE QuoteID=" + mQuoteID.ToString(); //DateArrival,DateDeparture
        }
        dbConn.Open();
        // OleDb binds ? placeholders by position, so the parameters must be added in the order
        // DateArrival, DateDeparture, and then DateCreated for inserts.
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        //add parameters
        dbCommand.Parameters.Add("DateArrival", System.Data.OleDb.OleDbType.Date).Value = mDateArrival.Date;
        // Only the date part is stored, so an arrival of 14:30 on a given day is written as
        // midnight of that day. DateCreated below keeps its full time.
        dbCommand.Parameters.Add("DateDeparture", System.Data.OleDb.OleDbType.Date).Value = mDateDeparture.Date;
        if (isNew) {
          // DateCreated is reset to the moment of insertion, replacing the value initialise set.
          mDateCreated = DateTime.Now;
          dbCommand.Parameters.Add("DateCreated", System.Data.OleDb.OleDbType.Date).Value = mDateCreated;
        }
        isOK = (dbCommand.ExecuteNonQuery() == 1);

        dbConn.Close();

        // Products are written only after the header changed exactly one row. saveProducts uses
        // its own connection, so if it throws the header stays saved and the error is wrapped
        // again as a quote save failure.
        if (isOK) {
          //save products
          saveProducts();
        }
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not save Quote", ex);
      }

      return isOK;
    }

    /// <summary>
    /// Reads every product row of the quote and keeps those whose kind matches pIsAccommodation:
    /// accommodation or conference products when true, all others when false. The two conditions
    /// are complements, so each product ID belongs to one of the arrays and not the other.
    /// </summary>
    private BrameviaQuoteProduct[] loadProducts(bool pIsAccommodation) {
      string sql;
      System.Data.OleDb.OleDbCommand dbCd;
      System.Data.OleDb.OleDbDataReader dbReader;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();
      ArrayList al = new ArrayList();
      BrameviaQuoteProduct qp = new BrameviaQuoteProduct();
      BrameviaQuoteProduct[] prod = null;


      if (!JalvaVel.SdlDB.Active) return prod;

      try {
        sql = "SELECT ProductID,Adults,Child1,Child2,Child3 FROM SdQuoteProducts WHERE QuoteID=" + mQuoteID;
        dbConn.Open();
        dbCd = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbReader = dbCd.ExecuteReader();
        while (dbReader.Read()) {
          qp.ProductID = JalvaVel.SdlDB.SQLGetId(dbReader, 0);
          // Guest counts are read as 16-bit integers; a NULL in these columns makes the getter
          // throw.
          qp.Adults = dbReader.GetInt16(1);
          qp.Child1 = dbReader.GetInt16(2);
          qp.Child2 = dbReader.GetInt16(3);
          qp.Child3 = dbReader.GetInt16(4);
          if (pIsAccommodation) {
            if (BrameviaProducts.isAccommodation(qp.ProductID) || BrameviaProducts.isConference(qp.ProductID)) {
              al.Add(qp);
            }
          } else {
            if (!(BrameviaProducts.isAccommodation(qp.ProductID) || BrameviaProducts.isConference(qp.ProductID))) {
              al.Add(qp);
            }
          }
        }
        dbReader.Close();
        dbConn.Close();

      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not load products", ex);
      }

      // No matching rows gives null rather than a zero-length array, so callers must check for
      // null before using Length.
      if (al.Count > 0) {
        prod = new BrameviaQuoteProduct[al.Count];
        for (int i = 0; i < al.Count; i++) {
          prod[i] = (BrameviaQuoteProduct)al[i];
        }
      }
      return prod;
    }

    /// <summary>
    /// Replaces the quote's product rows wholesale. All rows with this QuoteID are deleted, then
    /// each entry of both arrays is inserted with a fresh QuoteProductID from the sequence, so row
    /// IDs change on every save. Accommodation products are inserted before the others. The
    /// statements run one by one on one connection, so rows deleted before a failing insert stay
    /// deleted.
    /// </summary>
    private void saveProducts() {
      int productID = -1;
      string sql;
      System.Data.OleDb.OleDbCommand dbCommand;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (!JalvaVel.SdlDB.Active) return;

      try {
        dbConn.Open();
        sql = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + mQuoteID;
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbCommand.ExecuteNonQuery();
        // A null array inserts nothing; with both arrays null, the save leaves the quote with no
        // product rows.
        if (mAccProducts != null) {
          for (int i = 0; i < mAccProducts.Length; i++) {
            productID = SdlSequence.getNextValue(dbConn, "SdQuoteProducts");
            sql = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3) VALUES ("
                + JalvaVel.SdlDB.SQLSetIdStr(productID)
                + ","
                + JalvaVel.SdlDB.SQLSetIdStr(mQuoteID)
                + ","
                + JalvaVel.SdlDB.SQLSetIdStr(mAccProducts[i].ProductID)
                + ","
                + mAccProducts[i].Adults.ToString()
                + ","
                + mAccProducts[i].Child1.ToString()
                + ","
                + mAccProducts[i].Child2.ToString()
                + ","
                + mAccProducts[i].Child3.ToString()
                + ")";
            dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
            dbCommand.ExecuteNonQuery();
          }
        }
        if (mProducts != null) {
          for (int i = 0; i < mProducts.Length; i++) {
            productID = SdlSequence.getNextValue(dbConn, "SdQuoteProducts");
            sql = "INSERT INTO SdQuoteProducts (QuoteProductID,QuoteID,ProductID,Adults,Child1,Child2,Child3) VALUES ("
                + JalvaVel.SdlDB.SQLSetIdStr(productID)
                + ","
                + JalvaVel.SdlDB.SQLSetIdStr(mQuoteID)
                + ","
                + JalvaVel.SdlDB.SQLSetIdStr(mProducts[i].ProductID)
                + ","
                + mProducts[i].Adults.ToString()
                + ","
                + mProducts[i].Child1.ToString()
                + ","
                + mProducts[i].Child2.ToString()
                + ","
                + mProducts[i].Child3.ToString()
                + ")";
            dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
            dbCommand.ExecuteNonQuery();
          }
        }
        dbConn.Close();
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not save products", ex);
      }
    }

    /// <summary>
    /// Deletes a single SdQuoteTransactions row by its own ID and does not use this quote's ID, so
    /// any transaction can be removed through any instance. Non-positive IDs and an inactive
    /// database do nothing.
    /// </summary>
    public void deleteTransaction(int pQuoteTransactionID) {
      string sql;
      System.Data.OleDb.OleDbCommand dbCommand;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (pQuoteTransactionID <= 0) return;
      if (!JalvaVel.SdlDB.Active) return;

      try {
        dbConn.Open();
        sql = "DELETE FROM SdQuoteTransactions WHERE QuoteTransactionID=" + pQuoteTransactionID;
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbCommand.ExecuteNonQuery();
        dbConn.Close();
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not delete transaction", ex);
      }
    }


    /// <summary>
    /// Removes the transaction and product rows that refer to the quote before the SdQuotes row
    /// itself, all on one connection. A non-positive ID or an inactive database returns silently,
    /// and no count of deleted rows is reported.
    /// </summary>
    public static void delete(int pQuoteID) {
      string sql;
      System.Data.OleDb.OleDbCommand dbCommand;
      System.Data.OleDb.OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (pQuoteID <= 0) return;
      if (!JalvaVel.SdlDB.Active) return;

      try {
        dbConn.Open();
        sql = "DELETE FROM SdQuoteTransactions WHERE QuoteID=" + pQuoteID;
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbCommand.ExecuteNonQuery();
        
        sql = "DELETE FROM SdQuoteProducts WHERE QuoteID=" + pQuoteID;
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbCommand.ExecuteNonQuery();

        sql = "DELETE FROM SdQuotes WHERE QuoteID=" + pQuoteID;
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        dbCommand.ExecuteNonQuery();

        dbConn.Close();
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not delete quote", ex);
      }
    }
    #endregion
  }
}
