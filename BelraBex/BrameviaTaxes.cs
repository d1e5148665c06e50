/*
 * Keeps the tax table in a static array shared by every instance, and maps product types to taxes
 * through the SxProductTypeTax link table. loadAll fills the cache; the constructor calls it only
 * while the cache is null, getTaxInfos calls it on demand, and save calls it after each write.
 * getTaxes reads the tax IDs linked to a product type, getTaxInfos turns IDs into cached TaxInfo
 * entries, and putTaxes replaces a product type's links. getRuleDays reads the rule of the active
 * venue's default tax from the cache. Database errors are wrapped in a new Exception after the
 * connection is closed.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Globalization;

using JalvaVel;

namespace BelraBex
{
    public partial class BrameviaTaxes
    {
        #region ENUMS
        /// <summary>
        /// Holds one SdlTaxes row, where mTaxNumber holds the RefNumber column.
        /// </summary>
        public struct TaxInfo
        {
            public int mTaxID;
            public int mVenueID;
            public int mRuleDays;
            public string mName;
            public string mDescription;
            public string mTaxNumber;
            public double mPercentage;
            public double mRulePercentage;
            public bool mIsActive;
            public bool mRuleActive;
        }
        #endregion

        #region VARIABLES
        /// <summary>
        /// Static and public, so every caller sees the same cache. It stays null until a load finds
        /// rows, and each load sets it back to null first.
        /// </summary>
        public static TaxInfo[] mTaxes = null;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Loads only when the cache is empty, so later instances reuse whatever loadAll last
        /// stored.
        /// </summary>
        public BrameviaTaxes()
        {
            if (mTaxes == null)
                loadAll();
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Sizes the cache from a row count taken before the SELECT runs.
        /// </summary>
        private static bool loadAll()
        {
            int numRows;
            int linenum = 0;
            bool status = false;
            string strSQLCommand;

            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            // When the database is not active, this returns false before mTaxes is cleared, so any
            // previous cache stays in place.
            if (JalvaVel.SdlDB.Active == false)
                return false;
            //-------------

            mTaxes = null;
            try
            {
                // With zero rows the cache remains null and the method returns false.
                numRows = SdlDB.countRows("SdlTaxes", "");
                if (numRows > 0)
                {
                    mTaxes = new TaxInfo[numRows];

                    strSQLCommand = "SELECT ";
                    strSQLCommand += " TaxID,";
                    strSQLCommand += "VenueID,";
                    strSQLCommand += "Name,";
                    strSQLCommand += "Description,";
                    strSQLCommand += "RefNumber,";
                    strSQLCommand += "Percentage,";
                    strSQLCommand += "IsActive,";
                    strSQLCommand += "RuleDays,";
                    strSQLCommand += "RuleActive,";
                    strSQLCommand += "RulePercentage";
                    strSQLCommand += " FROM SdlTaxes";
                    strSQLCommand += " ORDER BY TaxID";
                    OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                    cn.Open();
                    OleDbDataReader reader;
                    reader = myCommand.ExecuteReader();
                    linenum = 0;
                    while (reader.Read())
                    {
                        // The count and the SELECT are separate queries, so rows beyond the count
                        // are dropped. If fewer rows arrive, the trailing entries keep default
                        // values, with mTaxID 0 and null strings.
                        if (linenum >= numRows)
                        {
                            break;
                        }
                        mTaxes[linenum].mTaxID = reader.GetInt32(0);
                        mTaxes[linenum].mVenueID = reader.GetInt32(1);
                        // Name is read without a null check, while Description and RefNumber below
                        // map null to an empty string.
                        mTaxes[linenum].mName = reader.GetString(2).Trim();
                        if (reader.IsDBNull(3))
                        {
                            mTaxes[linenum].mDescription = "";
                        }
                        else
                        {
                            mTaxes[linenum].mDescription = reader.GetString(3).Trim();
                        }
                        if (reader.IsDBNull(4))
                        {
                            mTaxes[linenum].mTaxNumber = "";
                        }
                        else
                        {
                            mTaxes[linenum].mTaxNumber = reader.GetString(4).Trim();
                        }
                        mTaxes[linenum].mPercentage = reader.GetDouble(5);
                        mTaxes[linenum].mIsActive = reader.GetBoolean(6);
                        mTaxes[linenum].mRuleDays = reader.GetInt32(7);
                        mTaxes[linenum].mRuleActive = reader.GetBoolean(8);
                        mTaxes[linenum].mRulePercentage = reader.GetDouble(9);
                        linenum = linenum + 1;
                    }
                    reader.Close();
                    cn.Close();
                }
            }
            catch (Exception excp)
            {
                cn.Close();
                throw new Exception("Could not load all the Taxes", excp);
            }
            // True only if at least one row was copied into the cache.
            status = (linenum > 0);

            return status;
        }

        /// <summary>
        /// Inserts when taxInfo.mTaxID is zero or less, and otherwise updates the row with that
        /// mTaxID. TaxInfo is a struct passed by value, so the ID and venue assigned to a new tax
        /// stay in this copy. The caller sees them only through the reloaded cache.
        /// </summary>
        public static bool save(int taxID, TaxInfo taxInfo)
        {
            bool status = false;
            string strSQLCommand;
            //---------
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            if (taxInfo.mTaxID <= 0)
            {
                // A new tax is tied to the active venue and created active, whatever the caller
                // set in these fields.
                taxInfo.mVenueID = SdlVenues.ActiveVenueID;
                taxInfo.mIsActive = true;
                // The new key comes from SdlSequence before the INSERT runs, and it is written
                // into the statement.
                taxInfo.mTaxID = SdlSequence.getNextValue(cn, "SdlTaxes");

                strSQLCommand = "INSERT INTO SdlTaxes (TaxID,VenueID,Name,Description,RefNumber,Percentage,IsActive,RuleDays,RuleActive,RulePercentage) VALUES (";
                strSQLCommand += SdlDB.SQLSetIdStr(taxInfo.mTaxID);
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLSetIdStr(taxInfo.mVenueID);
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLString(taxInfo.mName, false);
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLString(taxInfo.mDescription, true);
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLString(taxInfo.mTaxNumber, true);
                strSQLCommand += ",";
                // The doubles are added to the SQL with invariant culture formatting.
                strSQLCommand += taxInfo.mPercentage.ToString(CultureInfo.InvariantCulture);
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLBoolean(taxInfo.mIsActive);
                strSQLCommand += ",";
                strSQLCommand += taxInfo.mRuleDays;
                strSQLCommand += ",";
                strSQLCommand += SdlDB.SQLBoolean(taxInfo.mRuleActive);
                strSQLCommand += ",";
                strSQLCommand += taxInfo.mRulePercentage.ToString(CultureInfo.InvariantCulture);
                strSQLCommand += ")";
            }
            else
            {
                // The update rewrites every column from taxInfo, including VenueID and IsActive,
                // so the caller must pass a complete entry such as one taken from mTaxes.
                strSQLCommand = "UPDATE SdlTaxes SET " +
                " VenueID=" + SdlDB.SQLSetIdStr(taxInfo.mVenueID) +
                ",Name=" + SdlDB.SQLString(taxInfo.mName, false) +
                ",Description=" + SdlDB.SQLString(taxInfo.mDescription, true) +
                ",RefNumber=" + SdlDB.SQLString(taxInfo.mTaxNumber, true) +
                ",Percentage=" + taxInfo.mPercentage.ToString(CultureInfo.InvariantCulture) +
                ",IsActive=" + SdlDB.SQLBoolean(taxInfo.mIsActive) +
                ",RuleDays=" + taxInfo.mRuleDays +
                ",RuleActive=" + SdlDB.SQLBoolean(taxInfo.mRuleActive) +
                ",RulePercentage=" + taxInfo.mRulePercentage.ToString(CultureInfo.InvariantCulture) +
                " WHERE TaxID=" + taxInfo.mTaxID;
            }
            //-----------
            try
            {
                cn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                // Success means exactly one row was inserted or updated.
                status = (myCommand.ExecuteNonQuery() == 1);
                cn.Close();
                // Reloads the whole cache after every save, so getTaxInfos and getRuleDays see the
                // change.
                loadAll();
            }
            catch (Exception excp)
            {
                cn.Close();
                throw new Exception("Could not save TaxID=" + taxInfo.mTaxID, excp);
            }
            return status;
        }

        /// <summary>
        /// Returns the RuleDays of the active venue's default tax when its rule is active; for
        /// example, RuleActive true with RuleDays 30 gives 30. An inactive rule, a null cache or no
        /// matching entry gives 0. This method does not load the cache itself.
        /// </summary>
        public static int getRuleDays()
        {
            int ruleDays = 0;
            if (mTaxes != null)
            {
                if (mTaxes.Length > 0)
                {
                    for (int i = 0; i < mTaxes.Length; i++)
                    {
                        if (mTaxes[i].mTaxID == SdlVenues.ActiveVenue.DefaultTax.mTaxID)
                        {
                            if (mTaxes[i].mRuleActive)
                            {
                                ruleDays = mTaxes[i].mRuleDays;
                            }
                            break;
                        }
                    }
                }
            }
            return ruleDays;
        }

        /// <summary>
        /// Null when the product type has no linked taxes or its ID is zero or less.
        /// </summary>
        public static TaxInfo[] getTaxInfos(int productTypeID)
        {
            int[] taxIDs = getTaxes(productTypeID);
            if (taxIDs == null)
                return null;
            return getTaxInfos(taxIDs);
        }

        /// <summary>
        /// The result has one entry per requested ID, in the same order. For example, IDs {2, 9}
        /// where only 2 is cached give cached tax 2 followed by a default entry with mTaxID 0.
        /// Inactive taxes are returned like any other.
        /// </summary>
        public static TaxInfo[] getTaxInfos(int[] taxIDs)
        {
            int tax;
            int lineNum;
            TaxInfo[] tinfo = null;
            //---
            if (mTaxes == null)
                loadAll();
            // This second check catches a load that found no rows or ran while the database was
            // inactive.
            if (mTaxes == null)
                return null;
            //---
            if (taxIDs == null)
                return null;
            //---
            tinfo = new TaxInfo[taxIDs.Length];
            lineNum = 0;
            // A nested linear search, where the break stops at the first cache entry with a
            // matching ID.
            for (; lineNum < tinfo.Length; lineNum++)
                for (tax = 0; tax < mTaxes.Length; tax++)
                    if (mTaxes[tax].mTaxID == taxIDs[lineNum])
                    {
                        tinfo[lineNum] = mTaxes[tax];
                        break;
                    }
            return tinfo;
        }

        /// <summary>
        /// Returns the TaxIDs linked to a product type in whatever order the SELECT yields them,
        /// since there is no ORDER BY. An ID of zero or less, or a product type with no links,
        /// gives null.
        /// </summary>
        public static int[] getTaxes(int productTypeID)
        {

            int[] answer = null;
            int lineNum;
            int numRows;
            string criteria;
            string strSQLCommand;
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();
            //--------

            if (productTypeID <= 0)
                return null;
            criteria = "WHERE ProductTypeID=" + productTypeID;
            // The same criteria string feeds the count and the SELECT, so the array size matches
            // the rows read unless the table changes between the two queries. The loop stops at
            // numRows either way.
            numRows = SdlDB.countRows("SxProductTypeTax", criteria);
            if (numRows > 0)
            {
                answer = new int[numRows];
                try
                {
                    cn.Open();
                    strSQLCommand = "SELECT TaxID FROM SxProductTypeTax " + criteria;
                    OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                    OleDbDataReader reader;
                    reader = myCommand.ExecuteReader();
                    lineNum = 0;
                    while (reader.Read())
                    {
                        answer[lineNum] = reader.GetInt32(0);
                        lineNum = lineNum + 1;
                        if (lineNum >= numRows)
                        {
                            break;
                        }
                    }
                    reader.Close();
                    cn.Close();
                }
                catch (Exception excp)
                {
                    cn.Close();
                    throw new Exception("Error getting the Taxes on a ProductTypeID=" + productTypeID, excp);
                }
            }
            return answer;
        }

        /// <summary>
        /// Replaces the product type's links: every existing link is deleted, then one row is
        /// inserted per ID with a fresh LinkID from the sequence. A null taxIDs only clears the
        /// links. Returns false for an ID of zero or less, or when any insert affects no rows.
        /// </summary>
        public static bool putTaxes(int productTypeID, int[] taxIDs)
        {
            int linkID;
            bool status = true;
            string strSQLCommand;
            OleDbConnection cn = JalvaVel.SdlDB.newConnection();

            if (productTypeID <= 0)
                return false;
            try
            {
                cn.Open();
                strSQLCommand = "DELETE FROM SxProductTypeTax WHERE ProductTypeID=" + productTypeID;
                OleDbCommand myCommand = new OleDbCommand(strSQLCommand, cn);
                // The delete and the inserts run as separate commands outside any transaction, so
                // an exception part way through leaves the delete and the earlier inserts in
                // place.
                myCommand.ExecuteNonQuery();
                if (taxIDs != null)
                {
                    for (int lineNum = 0; lineNum < taxIDs.Length; lineNum++)
                    {
                        linkID = SdlSequence.getNextValue(cn, "SxProductTypeTax");
                        // No column list is given, so the values follow the table's column order.
                        // OleDb binds the ? markers by position, which makes the order of the
                        // Parameters.Add calls below significant.
                        strSQLCommand = "INSERT INTO SxProductTypeTax VALUES (?,?,?)";

                        myCommand = new OleDbCommand(strSQLCommand, cn);
                        myCommand.Parameters.Add("LinkID", OleDbType.Integer).Value = linkID;
                        myCommand.Parameters.Add("ProductTypeID", OleDbType.Integer).Value = productTypeID;
                        myCommand.Parameters.Add("TaxID", OleDbType.Integer).Value = taxIDs[lineNum];
                        // A failed insert makes the result false, but the loop continues with the
                        // remaining IDs.
                        if (myCommand.ExecuteNonQuery() < 1)
                            status = false;
                    }
                }
                cn.Close();
            }
            catch (Exception excp)
            {
                cn.Close();
                throw new Exception("Error updating Taxes for ProductTypeID=" + productTypeID, excp);
            }
            return status;
        }
        #endregion
    }
}
