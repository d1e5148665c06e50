/*
 * Adds to the commission, rate name, debtor, quote and export classes members that read and write
 * the venue's transactions and rates through an IDatabase handle opened per call. Commission is
 * worked out from a reservation's charges and the agent's rate for its rate name. Rate names are
 * stored and loaded together with the products priced for them in SdMonthRates. Debtor figures are
 * aggregated in SQL over uncancelled transactions. The export builds its WHERE text by rewriting
 * the SQL that getChargesSQL and getReversalsSQL return. IsPackage and the commission rules read
 * GarletorCache, so they see whatever rate names and venue that cache holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class BrameviaCommission
    {
        /// <summary>
        /// Makes pTran the agent's (OtherAccID) commission on the charges: the agent's commission
        /// percentage of the accommodation charges (and of the package's lines unless the venue
        /// pays commission on accommodation only), as a negative expense of type 2, with the
        /// default tax when the agent is taxed. Returns the terminal the charges were made at.
        /// </summary>
        public static string SetCommissionValues(ref BrameviaTransaction pTran, BrameviaReservation pRes, List<BrameviaTransaction> pTrans)
        {
            // Cleared first so every early return leaves a zero commission. The other fields of
            // pTran are set only once a commission is found.
            pTran.Amount = 0;
            if (pRes == null || pRes.OtherAccID <= 0 || pTrans == null) return "";
            decimal amount = 0;
            foreach (BrameviaTransaction tran in pTrans)
            {
                // Expenses and payments never count toward the base, which also keeps earlier
                // commission lines (expense type 2) out of it.
                if (tran.ExpenseTypeID > 0 || tran.PaymentTypeID > 0) continue;
                // Accommodation charges always count. Other lines count only on a package rate,
                // when the line belongs to that package and carries a product or levy, and when
                // the venue pays commission beyond accommodation. For example, 800 of
                // accommodation plus 200 on a package line give a base of 1000, or 800 when
                // CommOnAccomOnly is set.
                if (tran.ProductID > 0 && GarletorCache.IsAccommodation(tran.ProductID))
                    amount += tran.Amount;
                else if (!GarletorCache.ActiveVenue.CommOnAccomOnly && tran.PackageID == pRes.RateNameID && BrameviaRateNames.IsPackage(pRes.RateNameID) && (tran.ProductID > 0 || tran.LevyID > 0))
                    amount += tran.Amount;
            }
            double percentage = 0;
            bool taxed = false;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // The agent's percentage for the reservation's rate name; no row or a NULL gives
                // 0.
                db.CreateCommand("SELECT TOP 1 Commission FROM SdlAgentRates WHERE AccountID=@AccountID AND RateNameID=@RateNameID");
                db.AddParameter("@AccountID", DbType.Int32, pRes.OtherAccID, ParameterDirection.Input);
                db.AddParameter("@RateNameID", DbType.Int32, pRes.RateNameID, ParameterDirection.Input);
                object commission = db.ExecuteScalar();
                percentage = commission == null || commission == DBNull.Value ? 0 : Convert.ToDouble(commission);
                // Taxed is read from the shared accounts table; a missing row or a NULL means
                // untaxed.
                db.CreateCommand("SELECT Taxed FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID=@AccountID");
                db.AddParameter("@AccountID", DbType.Int32, pRes.OtherAccID, ParameterDirection.Input);
                object isTaxed = db.ExecuteScalar();
                taxed = isTaxed != null && isTaxed != DBNull.Value && Convert.ToBoolean(isTaxed);
            }
            // Nothing is charged when either the base or the percentage is not positive, and pTran
            // keeps Amount 0.
            if (amount <= 0 || percentage <= 0) return "";
            // Negative because commission is an expense; for example, a base of 1000 at 12.5%
            // gives -125.
            pTran.Amount = -(amount * (decimal)percentage / 100);
            if (taxed)
                BrameviaTransaction.setTaxes(pTran, new[] { GarletorCache.GetTaxInfo(GarletorCache.GetDefaultTaxID()) }, -1);
            pTran.AccountID = pRes.OtherAccID;
            // On a charge-master reservation in a group, the commission goes to the group's folio
            // rather than to the reservation's own.
            pTran.ReservationID = pRes.ChargeMaster && pRes.GroupReservationFolio > 0 ? pRes.GroupReservationFolio : pRes.ReservationID;
            pTran.ExpenseTypeID = 2;
            pTran.DateEffective = pRes.DateDeparture;
            pTran.Comments = "Commission on Folio: " + pRes.ReservationID;
            // Returns the terminal of the first transaction that has one, or an empty string when
            // none does, as on the early returns.
            BrameviaTransaction charge = pTrans.FirstOrDefault(t => !string.IsNullOrEmpty(t.TerminalID));
            return charge == null ? "" : charge.TerminalID;
        }
    }

    public partial class BrameviaRateName
    {
        /// <summary>The products the rate name prices (its rows in SdMonthRates).</summary>
        public List<int> ProductIDs { get; set; } = new List<int>();

        /// <summary>Stores the rate name and gives its new products a rate row for the current month.</summary>
        public bool Save()
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Only updates an existing row, so a RateNameID not yet in SdlRateNames gets no
                // row here, and the method returns true either way.
                db.CreateCommand("UPDATE SdlRateNames SET Name=@Name,Description=@Description,IsActive=@IsActive,IsPackage=@IsPackage WHERE RateNameID=@RateNameID");
                db.AddParameter("@Name", DbType.String, Name ?? "", ParameterDirection.Input);
                db.AddParameter("@Description", DbType.String, Description ?? "", ParameterDirection.Input);
                db.AddParameter("@IsActive", DbType.Boolean, IsActive, ParameterDirection.Input);
                db.AddParameter("@IsPackage", DbType.Boolean, IsPackage, ParameterDirection.Input);
                db.AddParameter("@RateNameID", DbType.Int32, RateNameID, ParameterDirection.Input);
                db.ExecuteNonQuery();
            }
            BrameviaMonthRates rates = new BrameviaMonthRates();
            // Each distinct product with no SdMonthRates row for this rate name gets rates added.
            // Products that already have rows are left as they are, and products dropped from
            // ProductIDs keep theirs.
            foreach (int productID in ProductIDs.Distinct())
                if (SBase.Utils.CountRows("SdMonthRates", "WHERE ProductID=@ProductID AND RateNameID=@RateNameID",
                    new System.Data.SqlClient.SqlParameter("@ProductID", productID), new System.Data.SqlClient.SqlParameter("@RateNameID", RateNameID)) <= 0)
                    rates.AddNewProductRates(productID, -1, RateNameID);
            return true;
        }
    }

    public partial class BrameviaRateNames
    {
        /// <summary>The rate names of the venue database, with their products, read over SqlClient.</summary>
        public static List<BrameviaRateName> LoadAll()
        {
            List<BrameviaRateName> names = new List<BrameviaRateName>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Ordered by name; a NULL IsActive reads as active.
                db.CreateCommand("SELECT RateNameID,VenueID,Name,IsActive,IsPackage,IsInternet,Description,IsMonthRate FROM SdlRateNames ORDER BY Name");
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        names.Add(new BrameviaRateName
                        {
                            RateNameID = db.SQLGetId(dr, 0),
                            VenueID = db.SQLGetId(dr, 1),
                            Name = db.SQLGetString(dr, 2),
                            IsActive = dr.IsDBNull(3) || db.SQLGetBoolean(dr, 3),
                            IsPackage = db.SQLGetBoolean(dr, 4),
                            IsInternet = db.SQLGetBoolean(dr, 5),
                            Description = db.SQLGetString(dr, 6),
                            IsMonthRate = db.SQLGetBoolean(dr, 7)
                        });
                // Products are read per rate name with one query each, only after the first reader
                // is disposed. DISTINCT keeps each product once per rate name.
                foreach (BrameviaRateName name in names)
                {
                    db.CreateCommand("SELECT DISTINCT ProductID FROM SdMonthRates WHERE RateNameID=@ID AND ProductID IS NOT NULL");
                    db.AddParameter("@ID", DbType.Int32, name.RateNameID, ParameterDirection.Input);
                    using (DbDataReader dr = db.ExecuteReader())
                        while (dr.Read()) name.ProductIDs.Add(db.SQLGetId(dr, 0));
                }
            }
            return names;
        }

        public static bool IsPackage(int pRateNameID)
        {
            // Looks only in the cached rate names, so an ID absent from the cache, such as -1,
            // counts as not a package.
            BrameviaRateName name = GarletorCache.RateNames.FirstOrDefault(r => r.RateNameID == pRateNameID);
            return name != null && name.IsPackage;
        }
    }

    public partial class BrameviaDebtor
    {
        /// <summary>The account whose statement this is.</summary>
        public int AccountID { get; set; } = -1;
        /// <summary>The reservation of a guest's statement; -1 for an account's.</summary>
        public int ReservationID { get; set; } = -1;

        /// <summary>
        /// The account's ageing as one entry: its balance (charges less payments and credits on
        /// the account's uncancelled transactions) and that balance by age of the transactions -
        /// current (this month), 30, 60, 90 and 120 days and more - with the last 7 days apart.
        /// Empty for an account without transactions.
        /// </summary>
        public static List<debtorAgeing> GetDebtorAgeingDebtor(int pAccountID)
        {
            List<debtorAgeing> ageing = new List<debtorAgeing>();
            // An ID of 0 or less returns an empty list without a query.
            if (pAccountID <= 0) return ageing;
            DateTime now = DateTime.Now;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // One pass over the uncancelled transactions, with month steps back from now as
                // the bucket edges. Each bucket takes effective dates after its later edge and on
                // or before its earlier one, and future dates fall in current. For example, a
                // transaction effective 45 days ago lies between @M2 and @M1 and lands in days30,
                // while one from five months ago lands in days120. The 7-day sum is part of
                // current, not extra, so current and the four older buckets add up to the balance.
                db.CreateCommand("SELECT COUNT(*),SUM(Amount)"
                    + ",SUM(CASE WHEN DateEffective>@M1 THEN Amount ELSE 0 END)"
                    + ",SUM(CASE WHEN DateEffective>@D7 THEN Amount ELSE 0 END)"
                    + ",SUM(CASE WHEN DateEffective<=@M1 AND DateEffective>@M2 THEN Amount ELSE 0 END)"
                    + ",SUM(CASE WHEN DateEffective<=@M2 AND DateEffective>@M3 THEN Amount ELSE 0 END)"
                    + ",SUM(CASE WHEN DateEffective<=@M3 AND DateEffective>@M4 THEN Amount ELSE 0 END)"
                    + ",SUM(CASE WHEN DateEffective<=@M4 THEN Amount ELSE 0 END)"
                    + ",(SELECT Name FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID=@AccountID)"
                    + " FROM SdTransactions WHERE AccountID=@AccountID AND Cancel_TransactionID IS NULL");
                db.AddParameter("@AccountID", DbType.Int32, pAccountID, ParameterDirection.Input);
                db.AddParameter("@D7", DbType.DateTime, now.AddDays(-7), ParameterDirection.Input);
                for (int m = 1; m <= 4; m++)
                    db.AddParameter("@M" + m, DbType.DateTime, now.AddMonths(-m), ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    // A COUNT(*) of 0 means there are no transactions and every SUM is NULL, so no
                    // entry is added. Column 8 is the account name.
                    if (dr.Read() && db.SQLGetId(dr, 0) > 0)
                        ageing.Add(new debtorAgeing
                        {
                            accountID = pAccountID,
                            reservationID = -1,
                            debtorName = db.SQLGetString(dr, 8),
                            groupName = "",
                            balance = db.SQLGetDecimal(dr, 1),
                            current = db.SQLGetDecimal(dr, 2),
                            days7 = db.SQLGetDecimal(dr, 3),
                            days30 = db.SQLGetDecimal(dr, 4),
                            days60 = db.SQLGetDecimal(dr, 5),
                            days90 = db.SQLGetDecimal(dr, 6),
                            days120 = db.SQLGetDecimal(dr, 7),
                            comments = ""
                        });
                }
            }
            return ageing;
        }

        /// <summary>What was charged to the account today (its uncancelled charges, payments and credits left out).</summary>
        public static decimal GetDailyTransactionsTotal(int pAccountID)
        {
            if (pAccountID <= 0) return 0;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Filters on DateCreated, not DateEffective, over the half-open day from today to
                // tomorrow, so a charge created exactly at midnight belongs to the new day.
                db.CreateCommand("SELECT SUM(Amount) FROM SdTransactions WHERE AccountID=@AccountID AND Cancel_TransactionID IS NULL AND PaymentTypeID IS NULL AND ExpenseTypeID IS NULL AND DateCreated>=@Today AND DateCreated<@Tomorrow");
                db.AddParameter("@AccountID", DbType.Int32, pAccountID, ParameterDirection.Input);
                db.AddParameter("@Today", DbType.DateTime, DateTime.Today, ParameterDirection.Input);
                db.AddParameter("@Tomorrow", DbType.DateTime, DateTime.Today.AddDays(1), ParameterDirection.Input);
                object total = db.ExecuteScalar();
                // SUM gives NULL when no row matches, which is read as 0.
                return total == null || total == DBNull.Value ? 0 : Convert.ToDecimal(total);
            }
        }
    }

    public partial class BrameviaQuote
    {
        /// <summary>The custom rate pricing the quote's accommodation.</summary>
        public int CustomRateID { get; set; } = -1;
    }

    public partial struct BrameviaQuoteProduct
    {
        /// <summary>The stay of this line, its rate (conference lines have their own) and agreed nightly amounts.</summary>
        public DateTime ArrivalDate { get; set; }
        /// <summary>
        /// DateTime.MinValue, the struct default, means the line has no dates of its own, and
        /// ConvertToReservation then uses the quote's dates.
        /// </summary>
        public DateTime DepartureDate { get; set; }
        /// <summary>
        /// A value of 0 or less falls back to the quote's RateNameID in ConvertToReservation, just
        /// as CustomRateNameID falls back to the quote's CustomRateID.
        /// </summary>
        public int RateNameID { get; set; }
        public int CustomRateNameID { get; set; }
        public List<ReservationRate> ReservationRates { get; set; }
    }

    public partial class SdlPastelExport
    {
        /// <summary>
        /// False unless the three-argument constructor sets it, so the other constructors give a
        /// month-end export.
        /// </summary>
        private bool mIsDayEnd;

        public SdlPastelExport() : this(-1, DateTime.Now)
        {
        }

        /// <summary>The export of a day-end (pIsDayEnd) or month-end pReconID.</summary>
        public SdlPastelExport(int pReconID, DateTime pReconDate, bool pIsDayEnd) : this(pReconID, pReconDate)
        {
            mIsDayEnd = pIsDayEnd;
        }

        /// <summary>
        /// The filters of the export's charges, levies, expenses and payments: in the recon and not
        /// cancelled, or cancelled after the recon's date.
        /// </summary>
        private string sqlWhere(string pColumn)
        {
            // A correlated subquery giving each transaction row's recon date. For a day-end it
            // reads the sales recon date through SalesReconID; otherwise it reads the month-end
            // date through MonthEndID.
            string reconDate = mIsDayEnd ? "(SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID=SdTransactions.SalesReconID)" : "(SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID=SdTransactions.MonthEndID)";
            // Every "?" in the charges SQL is replaced by that subquery, and its ProductID column
            // by the requested one. For example, GetLeviesSQLWhere applies the same conditions to
            // SdTransactions.LevyID.
            return getChargesSQL(mIsDayEnd).Replace("SdTransactions.ProductID", "SdTransactions." + pColumn).Replace("?", reconDate);
        }

        public string GetChargesSQLWhere() { return sqlWhere("ProductID"); }
        public string GetLeviesSQLWhere() { return sqlWhere("LevyID"); }
        public string GetExpensesSQLWhere() { return sqlWhere("ExpenseTypeID"); }
        public string GetPaymentsSQLWhere() { return sqlWhere("PaymentTypeID"); }

        /// <summary>The export's reversals not yet exported, with the date as parameter @DateChanged.</summary>
        public string GetReversalsSQLWhere()
        {
            // The caller must add @DateChanged as a parameter, since every "?" becomes that name.
            return getReversalsSQL(false, mIsDayEnd).Replace("?", "@DateChanged");
        }
    }
}
