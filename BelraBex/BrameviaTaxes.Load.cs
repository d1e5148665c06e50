/*
 * Reads tax and levy settings into the TaxInfo and RateLevyInfo shapes the rest of the program
 * works with. LoadAll reads every tax row, and GetTaxIDs runs a caller-supplied ID query.
 * GetLevies reads the levies of a rate name first, then looks up each levy's tax IDs through
 * GetTaxIDs and resolves them against GarletorCache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public partial class BrameviaTaxes
    {
        /// <summary>Every tax (SdlTaxes), read over SqlClient.</summary>
        public static List<TaxInfo> LoadAll()
        {
            List<TaxInfo> taxes = new List<TaxInfo>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Rows come back in TaxID order. Percentages are read as decimal and stored as
                // double, and a negative RuleDays is stored as 0.
                db.CreateCommand("SELECT TaxID,VenueID,Name,Description,RefNumber,Percentage,IsActive,RuleDays,RuleActive,RulePercentage FROM SdlTaxes ORDER BY TaxID");
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        taxes.Add(new TaxInfo
                        {
                            mTaxID = db.SQLGetId(dr, 0),
                            mVenueID = db.SQLGetId(dr, 1),
                            mName = db.SQLGetString(dr, 2),
                            mDescription = db.SQLGetString(dr, 3),
                            mTaxNumber = db.SQLGetString(dr, 4),
                            mPercentage = (double)db.SQLGetDecimal(dr, 5),
                            mIsActive = db.SQLGetBoolean(dr, 6),
                            mRuleDays = Math.Max(0, db.SQLGetId(dr, 7)),
                            mRuleActive = db.SQLGetBoolean(dr, 8),
                            mRulePercentage = (double)db.SQLGetDecimal(dr, 9)
                        });
            }
            return taxes;
        }

        /// <summary>The tax IDs pSql (with one parameter @ID) selects.</summary>
        public static List<int> GetTaxIDs(string pSql, int pID)
        {
            // pSql must name its parameter @ID and return the tax ID in its first column; every
            // row adds one ID, duplicates included.
            List<int> ids = new List<int>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(pSql);
                db.AddParameter("@ID", DbType.Int32, pID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read()) ids.Add(db.SQLGetId(dr, 0));
            }
            return ids;
        }
    }

    public partial class BrameviaLevies
    {
        /// <summary>
        /// The levies of a rate name (SxRateNameLevy), with whether each is included in the price
        /// and its taxes (SxLevyTax), read over SqlClient.
        /// </summary>
        public static List<RateLevyInfo> GetLevies(int pRateNameID)
        {
            List<RateLevyInfo> levies = new List<RateLevyInfo>();
            // A rate name ID of zero or less returns an empty list without opening a connection.
            if (pRateNameID <= 0) return levies;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Rows follow the link table's LinkID order, and IncludedInPrice comes from the
                // link row rather than from the levy itself.
                db.CreateCommand("SELECT L.LevyID,L.VenueID,L.Name,L.Description,L.AmountType,L.Amount,L.AccomOnly,L.IsActive,X.IncludedInPrice FROM SxRateNameLevy X INNER JOIN SdlLevies L ON L.LevyID=X.LevyID WHERE X.RateNameID=@ID ORDER BY X.LinkID");
                db.AddParameter("@ID", DbType.Int32, pRateNameID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                    {
                        RateLevyInfo levy = new RateLevyInfo();
                        levy.mLevyInfo.mLevyID = db.SQLGetId(dr, 0);
                        levy.mLevyInfo.mVenueID = db.SQLGetId(dr, 1);
                        levy.mLevyInfo.mName = db.SQLGetString(dr, 2);
                        levy.mLevyInfo.mDescription = db.SQLGetString(dr, 3);
                        levy.mLevyInfo.mAmountType = (LevyAmountTypes)db.SQLGetId(dr, 4);
                        levy.mLevyInfo.mAmount = (double)db.SQLGetDecimal(dr, 5);
                        levy.mLevyInfo.mAccomOnly = db.SQLGetBoolean(dr, 6);
                        levy.mLevyInfo.mIsActive = db.SQLGetBoolean(dr, 7);
                        levy.mIncludedInPrice = db.SQLGetBoolean(dr, 8);
                        levies.Add(levy);
                    }
            }
            // Taxes are looked up in a second pass, after the first connection is disposed; each
            // GetTaxIDs call opens its own handler.
            for (int i = 0; i < levies.Count; i++)
            {
                RateLevyInfo levy = levies[i];
                // Each tax ID is resolved through GarletorCache.GetTaxInfo, and any result whose
                // mTaxID is not above zero is dropped; the link order is kept.
                levy.mTaxes = BrameviaTaxes.GetTaxIDs("SELECT TaxID FROM SxLevyTax WHERE LevyID=@ID ORDER BY LinkID", levy.mLevyInfo.mLevyID)
                    .Select(GarletorCache.GetTaxInfo).Where(t => t.mTaxID > 0).ToArray();
                // Writing the item back keeps the change when RateLevyInfo is a value type; with a
                // class it only reassigns the same reference.
                levies[i] = levy;
            }
            return levies;
        }
    }
}
