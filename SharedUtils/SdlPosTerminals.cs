/*
 * Reads and writes point-of-sale terminal records in the SdPosTerminals table through the SdlDB
 * helpers. SdlPosTerminal holds one record: Initialise gives it new-record defaults, Load fills it
 * from one row, Save validates it and then inserts or updates it, and Delete removes it by ID.
 * Sales departments and product types are held in memory as integer lists and stored as
 * comma-separated text. SdlPosTerminals caches the terminals, ordered by name, in static fields
 * shared by all its instances, and LoadPOSRevenues separately lists the active revenue centres.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;

using JalvaVel;

namespace SharedUtils
{
	/// <summary>
	/// A value type, so assigning or passing it copies the record; Load and Save change only the
	/// variable they are called on, including the ID that Save assigns to a new record.
	/// </summary>
	public struct SdlPosTerminal
	{
		private Int32	mPosTerminalID;
		private Int32	mVenueID;
		private string	mTermName;
		private string	mTermNo;
        private int     mRevGroup;
		private List<Int32> mSalesDepartments;
        private List<Int32> mProductTypes;
        private bool    mIsActive;
        private string  mPrinter;

        public Int32 PosTerminalID
		{
			get	{return mPosTerminalID;}
			set	{mPosTerminalID = value;}
		}
		public Int32 VenueID
		{
			get {return mVenueID;}
			set {mVenueID = value;}
		}
		public string TermName
		{
			// Trims on every read, so a field that is still null, as in a default struct that has
			// not been through Initialise, throws here; Initialise sets it to an empty string.
			get	{return mTermName.Trim();}
			set {mTermName = value;}
		}
		public string TermNo
		{
			get	{return mTermNo.Trim();}
			set {mTermNo = value;}
        }
        public int RevGroup
        {
            get { return mRevGroup; }
            set { mRevGroup = value; }
        }
        public List<Int32> ProductTypes
		{
			get {return mProductTypes;}
			set {mProductTypes = value;}
		}
		public List<Int32> SalesDepartments
		{
			get {return mSalesDepartments;}
			set {mSalesDepartments = value;}
		}
		public bool IsActive
		{
			get {return mIsActive;}
			set {mIsActive = value;}
        }
        public string Printer
        {
            get { return mPrinter; }
            set { mPrinter = value; }
        }
		
		/// <summary>
		/// Puts the struct in a new-record state: ID -1 makes Save insert, the revenue group
		/// defaults to 1 and the terminal starts active.
		/// </summary>
		public void Initialise()
		{
			mPosTerminalID = -1;
			mVenueID = -1;
			mTermName = "";
			mTermNo = "";
            mRevGroup = 1;
			mSalesDepartments = new List<Int32>();
			mIsActive = true;
            mPrinter = "";
        }

		/// <summary>
		/// Returns false only when the database is inactive. When no row matches TerminalID it
		/// still returns true and leaves every field as it was, so the result does not tell a miss
		/// from a hit.
		/// </summary>
		public bool Load(Int32	TerminalID)
		{
			string		SqlStr;
			DataTable	DataTab;

			if (!SdlDB.Active)                       return false;

            SqlStr =    "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo" +
                        ",RevGroup" +
                        ",SalesDepartments,IsActive" +
                        ",ProductTypes,Printer" +
                        " FROM SdPosTerminals" +
						 " WHERE PosTerminalID="+ TerminalID;

            DataTab = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(SqlStr));

            if (DataTab.Rows.Count > 0)
			{
				mPosTerminalID  = SdlDB.SQLGetId(DataTab.Rows[0].ItemArray[0]);
				mVenueID = SdlDB.SQLGetId(DataTab.Rows[0].ItemArray[1]);
                mTermName = SdlDB.SQLGetString(DataTab.Rows[0].ItemArray[2]);
                mTermNo = SdlDB.SQLGetString(DataTab.Rows[0].ItemArray[3]);

                // A NULL revenue group falls back to 1, the same value Initialise uses.
                mRevGroup = (DataTab.Rows[0].ItemArray[4] == DBNull.Value) ? 1 : Convert.ToInt32(DataTab.Rows[0].ItemArray[4]);

                mPrinter = SdlDB.SQLGetString(DataTab.Rows[0].ItemArray[8]);

                // The column holds a comma list and empty pieces are skipped, so "3,7," gives [3,
                // 7] and an empty value gives an empty list; a piece that is not an integer makes
                // Convert.ToInt32 throw.
                string[] ss = SdlDB.SQLGetString(DataTab.Rows[0].ItemArray[5]).Split(',');
                mSalesDepartments = new List<int>();
                foreach (String s in ss)
                    if (!string.IsNullOrEmpty(s))
                        mSalesDepartments.Add(Convert.ToInt32(s));
                if (mSalesDepartments == null)
                    mSalesDepartments = new List<int>();
                
                mIsActive = Convert.ToBoolean(DataTab.Rows[0].ItemArray[6]);

                string[] ssProdTypes = SdlDB.SQLGetString(DataTab.Rows[0].ItemArray[7]).Split(',');
                mProductTypes = new List<int>();
                foreach (String s in ssProdTypes)
                    if (!string.IsNullOrEmpty(s))
                        mProductTypes.Add(Convert.ToInt32(s));
                if (mProductTypes == null)
                    mProductTypes = new List<int>();
            }

			return true;
		}

		public bool Save()
		{
			string	SqlStr;

			// The venue is replaced by the active venue before any check, so the struct's VenueID
			// changes even when Save then returns false.
			mVenueID = SdlCache.ActiveVenueID;

			if (!SdlDB.Active)                       return false;

			// A blank terminal number or name fails without a message, unlike the duplicate checks
			// below.
			if (mTermNo == "" || mTermNo == null)		return false;
			if (mTermName == "" || mTermName == null )	return false;

			// Names must be unique across terminals; excluding this record's own ID keeps an
			// update that leaves the name unchanged from matching itself.
			if (SdlDB.DBServer.CountRows("SdPosTerminals", "WHERE TerminalName=" + SdlDB.SQLString(mTermName)
                + " AND PosTerminalID<>" + SdlDB.SQLSetIdStr(mPosTerminalID))!=0)
			{
				MessageBox.Show("Terminal name already exists !\nPlease change terminal name first !", "Lordalia", MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}	
			
			if (SdlDB.DBServer.CountRows("SdPosTerminals", "WHERE TerminalNo=" + SdlDB.SQLString(mTermNo)
                + " AND PosTerminalID<>" + SdlDB.SQLSetIdStr(mPosTerminalID)) != 0)
			{
				MessageBox.Show("Terminal number already exists !\nPlease change terminal number first !", "Lordalia", MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}

            // Joins the list into the stored comma form: [3, 7] becomes "3,7," and the trailing
            // comma is cut to give "3,7"; an empty or null list stays "".
            string ss = "";
            if (mProductTypes != null)
            {
                foreach (int i in mProductTypes)
                    ss += i + ",";

                if (ss.Length > 1)
                    ss = ss.Substring(0, ss.Length - 1);
            }

            string sd = "";
            if (mSalesDepartments != null)
            {
                foreach (int i in mSalesDepartments)
                    sd += i + ",";

                if (sd.Length > 1)
                    sd = sd.Substring(0, sd.Length - 1);
            }

			// An ID of zero or below marks a new record. The next sequence value becomes its ID
			// first, so the struct keeps the new ID and a later Save on it takes the UPDATE
			// branch.
			if (mPosTerminalID <= 0)
			{
                mPosTerminalID = SdlDB.DBServer.GetnextValueSequence("SdPosTerminals");
                SqlStr = "INSERT INTO SdPosTerminals (PosTerminalID,VenueID,TerminalName,TerminalNo" +
                    ",RevGroup" +
                    ",SalesDepartments,IsActive" +
                    ",ProductTypes,Printer) " +
					"VALUES (" + 
                    SdlDB.SQLSetIdStr(mPosTerminalID) + "," + SdlDB.SQLSetIdStr(mVenueID)+ "," + 
					SdlDB.SQLString(mTermName) + "," + SdlDB.SQLString(mTermNo) + 
                     "," + SdlDB.SQLSetIdStr(mRevGroup) +
                     "," + SdlDB.SQLString(sd, true) +
                     "," + SdlDB.SQLBoolean(mIsActive) +
                     "," + SdlDB.SQLString(ss, true) +
                     "," + SdlDB.SQLString(mPrinter, true) +
					  ")";
			}
			else 
			{
				SqlStr = "UPDATE SdPosTerminals SET VenueID=" + SdlDB.SQLSetIdStr(mVenueID) + 
							",TerminalName=" + SdlDB.SQLString(mTermName) +
							",TerminalNo=" + SdlDB.SQLString(mTermNo) +
                            ",RevGroup=" + SdlDB.SQLSetIdStr(mRevGroup) +
                            ",SalesDepartments=" + SdlDB.SQLString(sd, true) +
                            ",IsActive=" + SdlDB.SQLBoolean(mIsActive) +
                            ",ProductTypes=" + SdlDB.SQLString(ss, true)+
                            ",Printer="+SdlDB.SQLString(mPrinter, true)+
                            " WHERE PosTerminalID=" + mPosTerminalID;
			}

            // SalesDepartments is written here in the same comma list form that Load reads.
            return (SdlDB.DBServer.SetDataSet1(SqlStr) > 0);
		}

		/// <summary>
		/// Deletes by the struct's current ID and returns true even when no row matched; a database
		/// failure is rethrown wrapped, with the original as inner exception.
		/// </summary>
		public bool Delete()
		{
			string	SqlStr;

			if (!SdlDB.Active)                       return false;
				
			try
			{
				SqlStr = "DELETE FROM SdPosTerminals WHERE PosTerminalID=" + mPosTerminalID;

                SdlDB.DBServer.SetDataSet1(SqlStr);
			}
			catch (Exception iEx)
			{
                throw new Exception("Could not delete values", iEx);
			}

			return true;
		}
	}


    /// <summary>
    /// Keeps the terminals in static fields, so Count and PosTerminals on every instance read the
    /// same data, and LoadAll on any instance refreshes it for all of them.
    /// </summary>
    public class SdlPosTerminals
    {
        private static SdlPosTerminal[] mPosTerminals;
		private static Int32 mCount;
		
		public Int32 Count
		{
			get {return mCount;}
		}
		
		public SdlPosTerminal [] PosTerminals
		{
			get {return mPosTerminals;}
		}
		
		/// <summary>
		/// Only the first instance loads; later instances skip LoadAll and share its Count and
		/// PosTerminals.
		/// </summary>
		public SdlPosTerminals()
		{
            if (mPosTerminals == null)
			    LoadAll();
		}

		/// <summary>
		/// Counts the rows first to size the array, then reads them ordered by TerminalName. Count
		/// keeps the first query's total. If fewer rows come back, the later slots stay default
		/// structs, and the guard below drops any rows beyond the total.
		/// </summary>
		public bool LoadAll()
		{
            string SqlStr;
            DataTable DataTab;
            int i, tot = 0;

            if (!SdlDB.Active) return false;

            // With an empty table the array stays null, so the next instance that is constructed
            // runs LoadAll again.
            mPosTerminals = null;

            SqlStr = "SELECT COUNT(*) FROM SdPosTerminals";
            DataTab = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(SqlStr));

            if (DataTab.Rows.Count > 0)
                tot = Convert.ToInt32(DataTab.Rows[0].ItemArray[0]);

            mCount = tot;
            if (tot > 0)
            {
                mPosTerminals = new SdlPosTerminal[tot];

                SqlStr = "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup" +
                    ",SalesDepartments,IsActive,ProductTypes" +
					" FROM SdPosTerminals" +
					" ORDER BY TerminalName";

                DataTab = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(SqlStr));

                i = 0;
                foreach (DataRow DRow in DataTab.Rows)
                {
                    if (i >= tot) break;

                    // Assigning through the array index changes the element in place; copying the
                    // struct to a local first would leave the array unchanged.
                    mPosTerminals[i].PosTerminalID = SdlDB.SQLGetId(DRow[0]);
                    mPosTerminals[i].VenueID = SdlDB.SQLGetId(DRow[1]);
                    mPosTerminals[i].TermName = SdlDB.SQLGetString(DRow[2]);
                    mPosTerminals[i].TermNo = SdlDB.SQLGetString(DRow[3]);
                    // Here a NULL revenue group becomes 0.
                    mPosTerminals[i].RevGroup = (DRow[4] == DBNull.Value) ? 0 : Convert.ToInt32(DRow[4]);

                    // Uses the same comma-list parse as Load, so "2,5" gives [2, 5].
                    string[] ss = SdlDB.SQLGetString(SdlDB.SQLGetString(DRow[5])).Split(',');
                    mPosTerminals[i].SalesDepartments = new List<int>();
                    foreach (String s in ss)
                        if (!string.IsNullOrEmpty(s))
                            mPosTerminals[i].SalesDepartments.Add(Convert.ToInt32(s));
                    if (mPosTerminals[i].SalesDepartments == null)
                        mPosTerminals[i].SalesDepartments = new List<int>();
                    mPosTerminals[i].IsActive = Convert.ToBoolean(DRow[6]);

                    string[] ssProdTypes = SdlDB.SQLGetString(SdlDB.SQLGetString(DRow[7])).Split(',');
                    mPosTerminals[i].ProductTypes = new List<int>();
                    foreach (String s in ssProdTypes)
                        if (!string.IsNullOrEmpty(s))
                            mPosTerminals[i].ProductTypes.Add(Convert.ToInt32(s));
                    if (mPosTerminals[i].ProductTypes == null)
                        mPosTerminals[i].ProductTypes = new List<int>();

                    i++;
                }
            }

			return true;
		}

        /// <summary>
        /// Pairs an ID with a display name; ToString returns the name so list controls show it.
        /// </summary>
        public struct POSItem
        {
            public int ID;
            public string name;

            public override string ToString()
            {
                return name;
            }

        }

        /// <summary>
        /// Static and independent of the terminal cache. Returns one item per active revenue centre
        /// in query order, or an empty list when there are none; any failure is rethrown with the
        /// original message prefixed.
        /// </summary>
        public static List<POSItem> LoadPOSRevenues()
        {
            POSItem pos;
            List<POSItem> posRevenues = new List<POSItem>();

            string SqlStr = "SELECT POSRevenueID, Name FROM SdlPOSRevenueCentres WHERE IsActive=" + SdlDB.SQLBoolean(true);

            try
            {
                DataTable iDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(SqlStr));
                foreach (DataRow DRow in iDT.Rows)
                {
                    pos = new POSItem();
                    pos.ID = Convert.ToInt32(DRow[0]);
                    pos.name = SdlDB.SQLGetString(DRow[1]);
                    posRevenues.Add(pos);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load info: " + ex.Message, ex);
            }

            return posRevenues;
        }

	}
}
