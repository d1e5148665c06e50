/*
 * Caches every row of the SdlExpenseTypes table in one static array shared across the process and
 * offers lookups by ID over it. The lookups return null, an empty string or false when the cache
 * is not loaded or the ID is missing. Only the constructor and reload fill the cache, so something
 * must construct an SdlExpenseTypes first. SdlExpenseType represents one row; its save writes the
 * row and then clears and rebuilds the cache through the constructor.
 */
using System;
using System.Data.OleDb;
using JalvaVel;
using TorbeTec;
using VelreNix;

namespace BelraBex {
  /**********************************************************************************/
  #region "SdlExpenseTypes"
  public class SdlExpenseTypes {
    /// <summary>
    /// Null means the cache is not loaded or the table had no rows; the constructor loads only
    /// while it is null.
    /// </summary>
    public static SdlExpenseType[] mExpenseTypes = null;

    public SdlExpenseTypes() {
      if (SdlExpenseTypes.mExpenseTypes == null) loadAll();
    }

    /// <summary>
    /// Clears the cache first, so when loading finds no rows the cache stays null and false is
    /// returned.
    /// </summary>
    public static bool reload() {
      // re-read the data, and return true if this succeeds
      SdlExpenseTypes.mExpenseTypes = null;
      return loadAll();
    }
    /// <summary>
    /// A linear scan that returns the first entry with a matching ID; non-positive IDs return null
    /// without scanning. The other getters below follow the same pattern with their own fallback
    /// values.
    /// </summary>
    public static SdlExpenseType getExpenseType(int expenseID) {
      if (SdlExpenseTypes.mExpenseTypes != null && expenseID > 0) {
        foreach (SdlExpenseType item in SdlExpenseTypes.mExpenseTypes) {
          if (expenseID == item.ExpenseTypeID) return item;
        }
      }
      return null;
    }
    public static string getName(int expenseID) {
      if (SdlExpenseTypes.mExpenseTypes != null && expenseID > 0) {
        foreach (SdlExpenseType item in SdlExpenseTypes.mExpenseTypes) {
          if (expenseID == item.ExpenseTypeID) return item.Name;
        }
      }
      return "";
    }
    public static string getDescription(int expenseID) {
      if (SdlExpenseTypes.mExpenseTypes != null && expenseID > 0) {
        foreach (SdlExpenseType item in SdlExpenseTypes.mExpenseTypes) {
          if (expenseID == item.ExpenseTypeID) return item.Description;
        }
      }
      return "";
    }
    public static bool getIsTaxable(int expenseID) {
      if (SdlExpenseTypes.mExpenseTypes != null && expenseID > 0) {
        foreach (SdlExpenseType item in SdlExpenseTypes.mExpenseTypes) {
          if (expenseID == item.ExpenseTypeID) return item.IsTaxable;
        }
      }
      return false;
    }

    private static bool loadAll() {
      // load the Expense Types into a global variable
      // return true if it succeeds
      int idx = 0;
      int rcount;
      string sql;
      OleDbCommand dbCd;
      OleDbDataReader dbReader;
      OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();
      int expenseID;

      if (!JalvaVel.SdlDB.Active) return false;

      SdlExpenseTypes.mExpenseTypes = null;
      try {
        // The row count sizes the array before the query runs; a count of zero skips the query and
        // leaves the cache null.
        rcount = JalvaVel.SdlDB.countRows("SdlExpenseTypes", "");
        if (rcount > 0) {
          SdlExpenseTypes.mExpenseTypes = new SdlExpenseType[rcount];
          // Rows come in ascending ExpenseTypeID order, with Name breaking ties.
          sql = "SELECT  ExpenseTypeID,Name,Description,IsCredit,IsTaxable,ShowRefund,IsActive,RepByEffDate FROM SdlExpenseTypes ORDER BY ExpenseTypeID,Name";
          dbCd = new OleDbCommand(sql, dbConn);
          dbConn.Open();
          dbReader = dbCd.ExecuteReader();
          idx = 0;
          while (dbReader.Read()) {
            // Rows read beyond the earlier count are dropped so the fixed-size array cannot
            // overflow.
            if (idx >= rcount) {
              break;
            }
            // get the expense Type record
            expenseID = JalvaVel.SdlDB.SQLGetId(dbReader, 0);
            SdlExpenseTypes.mExpenseTypes[idx] = new SdlExpenseType();
            SdlExpenseTypes.mExpenseTypes[idx].ExpenseTypeID = expenseID;            //:ExpenseTypeID
            // Name is read without a NULL check, so a NULL Name throws and is wrapped below.
            // Description may be NULL and becomes an empty string. Both are trimmed.
            SdlExpenseTypes.mExpenseTypes[idx].Name = dbReader.GetString(1).Trim();		            //:Name
            if (dbReader.IsDBNull(2)) {
              SdlExpenseTypes.mExpenseTypes[idx].Description = "";				            //:Description
            } else {
              SdlExpenseTypes.mExpenseTypes[idx].Description = dbReader.GetString(2).Trim();      //:Description
            }
            SdlExpenseTypes.mExpenseTypes[idx].IsCredit = dbReader.GetBoolean(3);	              //:IsCredit
            SdlExpenseTypes.mExpenseTypes[idx].IsTaxable = dbReader.GetBoolean(4);	            //:IsTaxable
            SdlExpenseTypes.mExpenseTypes[idx].ShowAsRefund = dbReader.GetBoolean(5);	          //:ShowRefund
            SdlExpenseTypes.mExpenseTypes[idx].IsActive = dbReader.GetBoolean(6);		            //:IsActive
            SdlExpenseTypes.mExpenseTypes[idx].RepByEffDate = dbReader.GetBoolean(7);	          //:RepByEffDate
            idx++;
          }
          dbReader.Close();
          dbConn.Close();
        }
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not load all the Expense Types", ex);
      }

      // True only when at least one row was stored.
      return (idx > 0);
    }
  }
  #endregion

  /**********************************************************************************/
  #region "SdlExpenseType"
  /**********************************************************************************/
  //	SdlExpenseType
  //			Cereated class to manage a Expense Type stored in table SdlExpenseTypes
  /**********************************************************************************/
  public class SdlExpenseType {
    #region "Public Properties"
    private int mExpenseTypeID = -1;
    private string mName = "";
    private string mDescription = "";
    private bool mIsTaxable = false;
    private bool mShowAsRefund = false;
    /// <summary>
    /// A new expense type defaults to credit, active and reported by effective date; the
    /// constructor sets the same values.
    /// </summary>
    private bool mIsCredit = true;
    private bool mIsActive = true;
    private bool mRepByEffDate = true;

    public int ExpenseTypeID {
      get { return mExpenseTypeID; }
      set { mExpenseTypeID = value; }
    }
    public string Name {
      get { return mName; }
      set { mName = value; }
    }
    public string Description {
      get { return mDescription; }
      set { mDescription = value; }
    }
    public bool IsTaxable {
      get { return mIsTaxable; }
      set { mIsTaxable = value; }
    }
    public bool ShowAsRefund {
      get { return mShowAsRefund; }
      set { mShowAsRefund = value; }
    }
    public bool IsCredit {
      get { return mIsCredit; }
      set { mIsCredit = value; }
    }
    public bool IsActive {
      get { return mIsActive; }
      set { mIsActive = value; }
    }
    public bool RepByEffDate {
      //  Expenses with 'RepByEffDate' as True use the Effective Date otherwise it uses the Post Date
      get { return mRepByEffDate; }
      set { mRepByEffDate = value; }
    }
    #endregion

    #region "CONSTRUCTOR"
    public SdlExpenseType() {
      // Constructor
      mExpenseTypeID = -1;
      mName = "";
      mDescription = "";
      mIsTaxable = false;
      mShowAsRefund = false;
      mIsCredit = true;
      mIsActive = true;
      mRepByEffDate = true;
    }
    #endregion


    #region "METHODS"
    /// <summary>
    /// Inserts when ExpenseTypeID is not positive and otherwise updates, then refreshes the shared
    /// cache. Name and Description are sent as parameters, while the flags are built into the SQL
    /// text.
    /// </summary>
    public bool save() {
      bool isOK = false;
      string sql;
      string name;
      object description;
      OleDbCommand dbCommand;
      OleDbConnection dbConn = JalvaVel.SdlDB.newConnection();

      if (!JalvaVel.SdlDB.Active) return false;

      // Blank descriptions are stored as NULL and others are trimmed: "  " becomes NULL and " Fuel
      // " becomes "Fuel".
      description = (mDescription == null || mDescription.Trim().Length == 0) ? (object)DBNull.Value : mDescription.Trim();
      if (mExpenseTypeID <= 0) {
        // The ID is fetched outside the try block, so a sequence failure is not wrapped. Once
        // fetched, the ID stays in mExpenseTypeID, so the next save issues an UPDATE.
        mExpenseTypeID = SdlSequence.getNextValue(dbConn, "SdlExpenseTypes");
        // Inserts store the trimmed name; updates store the name untrimmed, with null turned into
        // an empty string.
        name = mName.Trim();
        sql = "INSERT INTO SdlExpenseTypes (ExpenseTypeID,Name,Description,IsCredit,IsTaxable,ShowRefund,IsActive,RepByEffDate) VALUES ("
            + mExpenseTypeID.ToString()
            + ",?,?,"
            + JalvaVel.SdlDB.SQLBoolean(mIsCredit)
            + ","
            + JalvaVel.SdlDB.SQLBoolean(mIsTaxable)
            + ","
            + JalvaVel.SdlDB.SQLBoolean(mShowAsRefund)
            + ","
            + JalvaVel.SdlDB.SQLBoolean(mIsActive)
            + ","
            + JalvaVel.SdlDB.SQLBoolean(mRepByEffDate)
            + ")";
      } else {
        name = (mName == null) ? "" : mName;
        sql = "UPDATE SdlExpenseTypes SET Name=?,Description=?"
              + ",IsCredit=" + JalvaVel.SdlDB.SQLBoolean(mIsCredit)
              + ",IsTaxable=" + JalvaVel.SdlDB.SQLBoolean(mIsTaxable)
              + ",ShowRefund=" + JalvaVel.SdlDB.SQLBoolean(mShowAsRefund)
              + ",IsActive=" + JalvaVel.SdlDB.SQLBoolean(mIsActive)
              + ",RepByEffDate=" + JalvaVel.SdlDB.SQLBoolean(mRepByEffDate)
              + " WHERE ExpenseTypeID=" + mExpenseTypeID.ToString();
      }
      try {
        dbConn.Open();
        dbCommand = new System.Data.OleDb.OleDbCommand(sql, dbConn);
        // OleDb matches parameters by position rather than by name, so Name must be added before
        // Description to fit the two ? placeholders in both statements.
        dbCommand.Parameters.Add("Name", OleDbType.VarWChar).Value = name;
        dbCommand.Parameters.Add("Description", OleDbType.VarWChar).Value = description;
        isOK = (dbCommand.ExecuteNonQuery() == 1);
        dbConn.Close();
        //force the reload of the data
        SdlExpenseTypes.mExpenseTypes = null;
        // Clearing the cache and constructing an SdlExpenseTypes makes loadAll run again, so
        // lookups see the saved values; this happens even when no row was changed.
        SdlExpenseTypes et = new SdlExpenseTypes();
      } catch (Exception ex) {
        dbConn.Close();
        throw new Exception("Could not save ExpenseTypeID=" + mExpenseTypeID, ex);
      }

      return isOK;
    }
    #endregion
  }
  #endregion
}
