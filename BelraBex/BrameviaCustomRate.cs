/*
 * Loads and stores one SdCustomRates row, moving its rate type and seventeen amounts between
 * properties and columns by reflection over the cAmounts names. The loading constructor leaves
 * CustomRateID at -1 when no row is found. Save relies on that value to choose between inserting
 * under a new sequence ID and updating.
 */
using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// A price agreed for one reservation (SdCustomRates) in place of the rate table: per unit, per
    /// person, or by the number of adults (PAX).
    /// </summary>
    public class BrameviaCustomRate
    {
        /// <summary>
        /// Each name serves at once as a property, a column and a parameter, and its position sets
        /// the reader column (index + 2). A new amount needs all three under the same name, or
        /// GetProperty returns null and loading or saving throws.
        /// </summary>
        private static readonly string[] cAmounts = { "Unit", "Adultpp", "Child1pp", "Child2pp", "Child3pp", "Adult1", "Adult2", "Adult3", "Adult4", "Adult5", "Adult6", "Adult7", "Adult8", "Adult9p", "Child1", "Child2", "Child3" };

        public int CustomRateID { get; set; } = -1;
        public short RateType { get; set; }
        public decimal Unit { get; set; }
        public decimal Adultpp { get; set; }
        public decimal Child1pp { get; set; }
        public decimal Child2pp { get; set; }
        public decimal Child3pp { get; set; }
        public decimal Adult1 { get; set; }
        public decimal Adult2 { get; set; }
        public decimal Adult3 { get; set; }
        public decimal Adult4 { get; set; }
        public decimal Adult5 { get; set; }
        public decimal Adult6 { get; set; }
        public decimal Adult7 { get; set; }
        public decimal Adult8 { get; set; }
        public decimal Adult9p { get; set; }
        public decimal Child1 { get; set; }
        public decimal Child2 { get; set; }
        public decimal Child3 { get; set; }

        public BrameviaCustomRate()
        {
        }

        /// <summary>Loads the custom rate; CustomRateID stays -1 when there is none.</summary>
        public BrameviaCustomRate(int pCustomRateID)
        {
            // IDs of 0 or less, like missing rows, leave every amount at 0 and CustomRateID at -1.
            if (pCustomRateID <= 0) return;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT CustomRateID,RateType," + string.Join(",", cAmounts) + " FROM SdCustomRates WHERE CustomRateID=@ID");
                db.AddParameter("@ID", DbType.Int32, pCustomRateID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    if (!dr.Read()) return;
                    CustomRateID = db.SQLGetId(dr, 0);
                    // A negative value read is stored as 0.
                    RateType = (short)Math.Max(0, db.SQLGetId(dr, 1));
                    for (int i = 0; i < cAmounts.Length; i++)
                        GetType().GetProperty(cAmounts[i]).SetValue(this, db.SQLGetDecimal(dr, i + 2), null);
                }
            }
        }

        /// <summary>Inserts a new custom rate (giving it its CustomRateID) or updates this one.</summary>
        public bool Save()
        {
            bool isNew = CustomRateID <= 0;
            // The ID comes from SdlSequence before the insert runs and stays on the object, so a
            // later Save updates that row.
            if (isNew) CustomRateID = SdlSequence.GetNextValue("SdCustomRates");
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // The INSERT lists the same names as columns and as @ parameters, as in
                // Unit,Adultpp with @Unit,@Adultpp; the UPDATE sets each one as Unit=@Unit.
                db.CreateCommand(isNew
                    ? "INSERT INTO SdCustomRates (CustomRateID,RateType," + string.Join(",", cAmounts) + ") VALUES (@CustomRateID,@RateType,@" + string.Join(",@", cAmounts) + ")"
                    : "UPDATE SdCustomRates SET RateType=@RateType," + string.Join(",", Array.ConvertAll(cAmounts, a => a + "=@" + a)) + " WHERE CustomRateID=@CustomRateID");
                db.AddParameter("@CustomRateID", DbType.Int32, CustomRateID, ParameterDirection.Input);
                db.AddParameter("@RateType", DbType.Int16, RateType, ParameterDirection.Input);
                foreach (string amount in cAmounts)
                    db.AddParameter("@" + amount, DbType.Decimal, GetType().GetProperty(amount).GetValue(this, null), ParameterDirection.Input);
                // True when a row was written; updating an ID that has no row returns false.
                return db.ExecuteNonQuery() > 0;
            }
        }
    }
}
