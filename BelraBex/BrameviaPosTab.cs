/*
 * Holds one row of the SdPosTabs table in memory and moves it to and from the database. load reads
 * a row by PosTabID. save inserts a row with a fresh sequence ID when PosTabID is not positive,
 * and otherwise updates the row with that ID. Each call opens its own connection from SdlDB,
 * closes it before returning, and wraps any failure in a new Exception.
 */
using System;
using System.Data.OleDb;
using JalvaVel;
using TorbeTec;
using VelreNix;

namespace BelraBex {

  /**********************************************************************************/
  //	BrameviaPosTab
  //      Maintain PosTab
  /**********************************************************************************/
  public class BrameviaPosTab {
    #region "Public Properties"
    /// <summary>
    /// -1 marks a tab that is not yet stored; save treats any value of zero or below as new.
    /// </summary>
    private int mPosTabID;
    private int mUserID;
    private string mName;
    private bool mClosed;

    public int PosTabID {
      get { return mPosTabID; }
      set { mPosTabID = value; }
    }
    public int UserID {
      get { return mUserID; }
      set { mUserID = value; }
    }
    public string Name {
      get { return mName; }
      set { mName = value; }
    }
    public bool Closed {
      get { return mClosed; }
      set { mClosed = value; }
    }
    #endregion

    #region "CONSTRUCTOR"
    /// <summary>
    /// When the database is inactive, initialise is skipped and the fields keep their defaults:
    /// PosTabID 0, UserID 0, Name null, Closed false.
    /// </summary>
    public BrameviaPosTab() {
      if (!JalvaVel.SdlDB.Active) return;
      initialise();
    }
    #endregion

    #region "METHODS"
    public void initialise() {
      mPosTabID = -1;
      // Requires SdlUsers.ActiveUser to be set; a new tab takes the current user's ID.
      mUserID = SdlUsers.ActiveUser.UserID;
      mName = "";
      mClosed = false;
    }
    public bool load(int pPosTabID) {
      /****************************************
        REQUIRES:   PosTabID
        PROMISES:   load values for that Pos/Tab
                    return true if it succeeds
      ****************************************/
      bool isOK = false;
      string sql;
      OleDbCommand dbCd;
      OleDbDataReader dbReader;
      OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      // Non-positive IDs and an inactive database return false before the connection is opened.
      if (pPosTabID <= 0) return false;
      if (!JalvaVel.SdlDB.Active) return false;

      // The object is marked unsaved first, so a missing row leaves PosTabID at -1 while UserID,
      // Name and Closed keep their earlier values.
      mPosTabID = -1;
      try {
        sql = "SELECT PosTabID,UserID,Name,Closed FROM SdPosTabs WHERE PosTabID=" + pPosTabID.ToString();
        dbConn.Open();
        dbCd = new OleDbCommand(sql, dbConn);
        dbReader = dbCd.ExecuteReader();
        if (dbReader.Read()) {
          isOK = true;
          mPosTabID = dbReader.GetInt32(0);				// :PosTabID
          mUserID = dbReader.GetInt32(1);					// :UserID
          // Only Name is checked for NULL; a NULL UserID or Closed makes the getter throw, and
          // that error is rewrapped below.
          if (dbReader.IsDBNull(2)) {
            mName = "";
          } else {
            mName = dbReader.GetString(2);					// :Name
          }
          mClosed = dbReader.GetBoolean(3);				// :Closed

        }
        dbReader.Close();
        dbConn.Close();

      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Error loading Pos Tabs", ex);
      }

      return isOK;

    }
    public bool save() {
      /*************************************************
        PROMISES:   saves to DB
                    Returns true if it succeeds
      *************************************************/
      bool isOK = false;
      string sql;
      OleDbCommand dbCommand;
      OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (!JalvaVel.SdlDB.Active) return false;

      try {
        // The sequence value is stored in mPosTabID before the INSERT runs, so after this call the
        // object carries the new ID and the next save issues an UPDATE.
        if (mPosTabID <= 0) {
          mPosTabID = SdlSequence.getNextValue(dbConn,"SdPosTabs");
          sql = "INSERT INTO SdPosTabs (PosTabID,UserID,Name,Closed) VALUES ("
            + JalvaVel.SdlDB.SQLSetIdStr(mPosTabID)
            + ","
            + JalvaVel.SdlDB.SQLSetIdStr(mUserID)
            + ","
            + VelreNix.Tables.SQLString("SdPosTabs", "Name", mName,false)
            + ","
            + JalvaVel.SdlDB.SQLBoolean(mClosed)
            + ")";
        } else {
          sql = "UPDATE SdPosTabs SET UserID=" 
            + JalvaVel.SdlDB.SQLSetIdStr(mUserID)
            + ",Name="
            + VelreNix.Tables.SQLString("SdPosTabs", "Name", mName, false)
            + ",Closed="
            +JalvaVel.SdlDB.SQLBoolean(mClosed)
            + " WHERE PosTabID=" 
            + mPosTabID.ToString();
        }
        dbConn.Open();
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        // True only when exactly one row changed; an UPDATE whose PosTabID has no row returns
        // false without throwing.
        isOK = (dbCommand.ExecuteNonQuery() == 1);
        dbConn.Close();
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Error saving Pos Tabs", ex);
      }

      return isOK;

    }
    #endregion

  }
}
