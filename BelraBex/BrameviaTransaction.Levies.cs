using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using JalvaVel;

namespace BelraBex
{
    /// <summary>
    /// A transaction as the newer classes use it: its POS details, the levies worked out from its
    /// rate name, the save with or without levies and the negative check, and lists of
    /// transactions read over SqlClient.
    /// </summary>
    public partial class BrameviaTransaction
    {
        private bool mSaveIsCreateFromEdit;
        /// <summary>Set while saving skips the sign change of positive payments.</summary>
        private bool mSkipNegativeCheck;

        /// <summary>The POS terminal (number) that charged the transaction.</summary>
        public string TerminalID { get; set; } = "";
        /// <summary>The POS revenue centre of the transaction.</summary>
        public int POSRevenueID { get; set; } = -1;
        /// <summary>The POS receipt number the transaction came from.</summary>
        public string POSReceipt { get; set; } = "";
        /// <summary>For a levy, the transaction it was raised on.</summary>
        public int LevySource_TransactionID { get; set; } = -1;
        /// <summary>The rate name the transaction was priced on.</summary>
        public int RateNameID { get; set; } = -1;

        public BrameviaTransaction() : this(TransactionTypes.Income)
        {
        }

        /// <summary>
        /// Saves the transaction. Unless pExcludeLevies, a product charge first gets the levies of
        /// its rate name (GenerateLevyTrans): levies included in the price lower its amount, and
        /// each levy is saved after it as its own transaction. Without pCheckNegative a positive
        /// payment keeps its sign.
        /// </summary>
        private bool saveTranQuote(bool pIsQuote, DateTime pDateCreated, int pAccntID, int pReserID, int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale, bool isaReversal, bool isaTransfer, bool isRefund, int pUserID, bool pExcludeLevies, bool pCheckNegative)
        {
            List<BrameviaTransaction> levies = null;
            if (!pExcludeLevies && !pIsQuote && pProductID > 0 && !IsCancelled)
            {
                mProductID = pProductID;
                decimal price = mAmount, tax = mTax1;
                levies = GenerateLevyTrans(this, ref price, ref tax);
                mAmount = price;
                mTax1 = tax;
            }
            bool saved;
            mSkipNegativeCheck = !pCheckNegative;
            try
            {
                saved = saveTranQuote(pIsQuote, pDateCreated, pAccntID, pReserID, pOriginalReserID, pProductID, pPaymentID, isaCashSale, isaReversal, isaTransfer, isRefund, pUserID);
            }
            finally
            {
                mSkipNegativeCheck = false;
            }
            if (!saved || pIsQuote) return saved;
            saveNewFields();
            if (levies != null)
            {
                foreach (BrameviaTransaction levy in levies)
                {
                    levy.LevySource_TransactionID = mTransactionID;
                    levy.ConfResID = mConfResID;
                    levy.TerminalID = TerminalID;
                    saved &= levy.saveTranQuote(false, pDateCreated, pAccntID, pReserID, pOriginalReserID, -1, -1, isaCashSale, false, false, false, pUserID, true, true);
                }
            }
            return saved;
        }

        /// <summary>Stores the newer columns of a saved transaction.</summary>
        private void saveNewFields()
        {
            OleDbConnection con = SdlDB.newConnection();
            try
            {
                OleDbCommand cmd = new OleDbCommand("UPDATE SdTransactions SET TerminalID=?,POSReceipt=?,Levy_SourceID=?,POSRevenueID=?,RateNameID=? WHERE TransactionID=?", con);
                cmd.Parameters.Add("TerminalID", OleDbType.VarWChar).Value = SdlDB.SQLStringPar(TerminalID, true);
                cmd.Parameters.Add("POSReceipt", OleDbType.VarWChar).Value = SdlDB.SQLStringPar(POSReceipt, true);
                cmd.Parameters.Add("Levy_SourceID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(LevySource_TransactionID);
                cmd.Parameters.Add("POSRevenueID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(POSRevenueID);
                cmd.Parameters.Add("RateNameID", OleDbType.Integer).Value = SdlDB.SQLSetIdParm(RateNameID);
                cmd.Parameters.Add("TransactionID", OleDbType.Integer).Value = mTransactionID;
                con.Open();
                cmd.ExecuteNonQuery();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                throw new Exception("Could not save the transaction's POS details", ex);
            }
        }

        /// <summary>
        /// The levies of the transaction's rate name (its package, else the venue's default rate) on
        /// its line amount pNewPrice (set to the amount, less the levies included in the price) and
        /// its tax pNewTax (the same share of that amount). Levies for accommodation only leave
        /// other products alone; inactive levies are skipped. A percentage levy is that share of
        /// the amount, a per-unit levy its amount per unit of the line. Each levy carries the taxes
        /// of its own tax list. Null when there are none.
        /// </summary>
        public static List<BrameviaTransaction> GenerateLevyTrans(BrameviaTransaction pTran, ref decimal pNewPrice, ref decimal pNewTax)
        {
            pNewPrice = pTran.Amount;
            pNewTax = pTran.Tax1;
            int rateNameID = pTran.RateNameID > 0 ? pTran.RateNameID : pTran.PackageID > 0 ? pTran.PackageID : GarletorCache.ActiveVenue == null ? -1 : GarletorCache.ActiveVenue.DefaultRateNameID;
            if (pTran.ProductID <= 0 || rateNameID <= 0) return null;
            bool isAccom = GarletorCache.IsAccommodation(pTran.ProductID) || GarletorCache.IsConference(pTran.ProductID);
            List<BrameviaTransaction> levies = new List<BrameviaTransaction>();
            decimal amount = pTran.Amount;
            foreach (BrameviaLevies.RateLevyInfo levy in BrameviaLevies.GetLevies(rateNameID))
            {
                if (!levy.mLevyInfo.mIsActive || (levy.mLevyInfo.mAccomOnly && !isAccom)) continue;
                decimal levyAmount = 0;
                if (levy.mLevyInfo.mAmountType == BrameviaLevies.LevyAmountTypes.Percentage)
                {
                    levyAmount = amount * (decimal)levy.mLevyInfo.mAmount / 100;
                    if (levy.mIncludedInPrice) pNewPrice -= levyAmount;
                }
                else if (levy.mLevyInfo.mAmountType == BrameviaLevies.LevyAmountTypes.perUnit)
                {
                    levyAmount = (decimal)levy.mLevyInfo.mAmount * Math.Max((short)1, pTran.Quantity);
                    if (levy.mIncludedInPrice) pNewPrice -= levyAmount;
                }
                if (levyAmount == 0) continue;
                BrameviaTransaction levyTran = new BrameviaTransaction(TransactionTypes.Income);
                levyTran.ProductID = -1;
                levyTran.LevyID = levy.mLevyInfo.mLevyID;
                levyTran.Amount = levyAmount;
                levyTran.Quantity = 1;
                levyTran.Comments = levy.mLevyInfo.mDescription;
                levyTran.DateEffective = pTran.DateEffective;
                levyTran.PackageID = pTran.PackageID;
                levyTran.RateNameID = rateNameID;
                setTaxes(levyTran, levy.mTaxes, -1);
                levies.Add(levyTran);
            }
            if (pNewPrice != pTran.Amount && pTran.Amount != 0)
                pNewTax = pTran.Tax1 * pNewPrice / pTran.Amount;
            return levies.Count > 0 ? levies : null;
        }

        /// <summary>
        /// Puts up to five taxes on the transaction's Tax1..Tax5 in list order, each worked out of
        /// its (tax-inclusive) amount; a tax with a rule uses its long-stay rate for stays
        /// (pNights) longer than its rule days.
        /// </summary>
        internal static void setTaxes(BrameviaTransaction pTran, IList<BrameviaTaxes.TaxInfo> pTaxes, int pNights)
        {
            if (pTaxes == null) return;
            for (int i = 0; i < pTaxes.Count && i < 5; i++)
            {
                BrameviaTaxes.TaxInfo tax = pTaxes[i];
                if (!tax.mIsActive) continue;
                bool longStay = tax.mRuleActive && pNights > tax.mRuleDays;
                double percent = longStay ? tax.mRulePercentage : tax.mPercentage;
                decimal amount = pTran.Amount == 0 ? 0 : pTran.Amount * (decimal)percent / (100 + (decimal)percent);
                switch (i)
                {
                    case 0: pTran.Tax1ID = tax.mTaxID; pTran.Tax1 = amount; pTran.mTax1Perc = percent; break;
                    case 1: pTran.Tax2ID = tax.mTaxID; pTran.Tax2 = amount; pTran.mTax2Perc = percent; break;
                    case 2: pTran.Tax3ID = tax.mTaxID; pTran.Tax3 = amount; pTran.mTax3Perc = percent; break;
                    case 3: pTran.Tax4ID = tax.mTaxID; pTran.Tax4 = amount; pTran.mTax4Perc = percent; break;
                    case 4: pTran.Tax5ID = tax.mTaxID; pTran.Tax5 = amount; pTran.mTax5Perc = percent; break;
                }
            }
        }

        public static void AddTranToTranArray(BrameviaTransaction pTran, ref List<BrameviaTransaction> pTrans)
        {
            if (pTrans == null) pTrans = new List<BrameviaTransaction>();
            pTrans.Add(pTran);
        }

        public static void AddTransToTranArray(List<BrameviaTransaction> pNewTrans, ref List<BrameviaTransaction> pTrans)
        {
            if (pNewTrans == null) return;
            if (pTrans == null) pTrans = new List<BrameviaTransaction>();
            pTrans.AddRange(pNewTrans);
        }

        /// <summary>
        /// Checks that the charges fall within the stay: from the arrival to the night before
        /// departure (to departure itself for 24-hour and conference bookings). pErrors lists the
        /// ones that do not; true when there are none.
        /// </summary>
        public static bool CheckTransactionDates(int pResID, bool pIs24Hours, bool pIsConfRoom, bool pIsConference, DateTime pDateArrival, DateTime pDateDeparture, List<BrameviaTransaction> pTrans,
            out List<string> pErrors, int pActiveUserID, DateTime pOriginalDateArrival)
        {
            pErrors = new List<string>();
            if (pTrans == null) return true;
            DateTime last = pIs24Hours || pIsConfRoom || pIsConference ? pDateDeparture.Date : pDateDeparture.Date.AddDays(-1);
            foreach (BrameviaTransaction tran in pTrans)
            {
                if (tran.ProductID <= 0) continue;
                if (tran.DateEffective.Date < pDateArrival.Date || tran.DateEffective.Date > last)
                    pErrors.Add("Folio " + pResID + ": " + tran.Comments + " on " + tran.DateEffective.ToString("dd MMM yyyy") + " falls outside the stay");
            }
            return pErrors.Count == 0;
        }

        /// <summary>The transactions pWhere ("WHERE ...", or joins and a WHERE) selects, in pOrderBy order; at most pTop when positive.</summary>
        public List<BrameviaTransaction> LoadTransactions(string pWhere, string pOrderBy, int pTop)
        {
            List<BrameviaTransaction> trans = new List<BrameviaTransaction>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT " + (pTop > 0 ? "TOP " + pTop + " " : "")
                    + "SdTransactions.TransactionID,SdTransactions.ReservationID,SdTransactions.AccountID,SdTransactions.ContactID,SdTransactions.ProductID,SdTransactions.PaymentTypeID,"
                    + "SdTransactions.ExpenseTypeID,SdTransactions.LevyID,SdTransactions.Amount,SdTransactions.Quantity,SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.Comments,"
                    + "SdTransactions.UserID,SdTransactions.Conf_ReservationID,SdTransactions.Package_RateNameID,SdTransactions.Tax1_TaxID,SdTransactions.Tax1,SdTransactions.Tax1Perc,SdTransactions.TerminalID,SdTransactions.IsIncome"
                    + " FROM SdTransactions " + pWhere + " " + pOrderBy);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        BrameviaTransaction tran = new BrameviaTransaction(dr.IsDBNull(20) || db.SQLGetBoolean(dr, 20) ? TransactionTypes.Income : TransactionTypes.Expense);
                        tran.mTransactionID = db.SQLGetId(dr, 0);
                        tran.mReservationID = db.SQLGetId(dr, 1);
                        tran.mAccountID = db.SQLGetId(dr, 2);
                        tran.mContactID = db.SQLGetId(dr, 3);
                        tran.mProductID = db.SQLGetId(dr, 4);
                        tran.mPaymentTypeID = db.SQLGetId(dr, 5);
                        tran.mExpenseTypeID = db.SQLGetId(dr, 6);
                        tran.mLevyID = db.SQLGetId(dr, 7);
                        tran.mAmount = db.SQLGetDecimal(dr, 8);
                        tran.mQuantity = (short)Math.Max(0, db.SQLGetId(dr, 9));
                        tran.mDateCreated = db.SQLGetDateTime(dr, 10);
                        tran.mDateEffective = db.SQLGetDateTime(dr, 11);
                        tran.mComments = db.SQLGetString(dr, 12);
                        tran.mUserID = db.SQLGetId(dr, 13);
                        tran.mConfResID = db.SQLGetId(dr, 14);
                        tran.mPackageID = db.SQLGetId(dr, 15);
                        tran.mTax1ID = db.SQLGetId(dr, 16);
                        tran.mTax1 = db.SQLGetDecimal(dr, 17);
                        tran.mTax1Perc = (double)db.SQLGetDecimal(dr, 18);
                        tran.TerminalID = db.SQLGetString(dr, 19);
                        trans.Add(tran);
                    }
                }
            }
            return trans;
        }
    }
}
