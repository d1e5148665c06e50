using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// An account (SdAccounts) as the newer classes use it: GarletorAccount, read from the venue
    /// database over SqlClient, with its credit limits.
    /// </summary>
    public class SdlAccount : GarletorAccount
    {
        /// <summary>Credit may not go beyond MaxCreditLimit in total.</summary>
        public bool HasMaxCreditLimit { get; set; }
        public decimal MaxCreditLimit { get; set; }
        /// <summary>A day's charges may not go beyond DailyCreditLimit.</summary>
        public bool HasDailyCreditLimit { get; set; }
        public decimal DailyCreditLimit { get; set; }

        public SdlAccount()
        {
        }

        /// <summary>Loads the account; accountID stays -1 when there is none.</summary>
        public SdlAccount(int pAccountID)
        {
            accountID = -1;
            if (pAccountID <= 0) return;
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand("SELECT AccountID,Name,AccountNumber,CompanyName,VenueID,ContactID,Taxed,HasMaxCreditLimit,MaxCreditLimit,HasDailyCreditLimit,DailyCreditLimit FROM "
                    + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID=@AccountID");
                db.AddParameter("@AccountID", DbType.Int32, pAccountID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                {
                    if (!dr.Read()) return;
                    accountID = db.SQLGetId(dr, 0);
                    name = db.SQLGetString(dr, 1);
                    AccountNumber = db.SQLGetString(dr, 2);
                    CompanyName = db.SQLGetString(dr, 3);
                    VenueID = db.SQLGetId(dr, 4);
                    defaultContactID = db.SQLGetId(dr, 5);
                    Taxed = db.SQLGetBoolean(dr, 6);
                    HasMaxCreditLimit = db.SQLGetBoolean(dr, 7);
                    MaxCreditLimit = db.SQLGetDecimal(dr, 8);
                    HasDailyCreditLimit = db.SQLGetBoolean(dr, 9);
                    DailyCreditLimit = db.SQLGetDecimal(dr, 10);
                }
            }
        }

        /// <summary>The account's name; "" when there is none.</summary>
        public static string GetName(int pAccountID)
        {
            return pAccountID > 0 ? (new SdlAccount(pAccountID).name ?? "") : "";
        }
    }
}
