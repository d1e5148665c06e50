using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>An invoice sent in an export.</summary>
    public class InvDetail
    {
        public int InvoiceID;
        public int Pastel_ExportID;
    }

    /// <summary>A tax as the accounting package maps it (a long-stay rate has the tax ID negated).</summary>
    public class TaxMappings
    {
        public int TaxID;
        public double Percentage;
        public string Name;
        public string InternalCode;
        public bool IsLongStay;
        public bool IsPurchases;
        public bool IsActive;
    }

    public class AccountingCategory
    {
        public int ID;
        public string Description;
    }

    public class AnalysisCategory
    {
        public long ID;
        public string Description;
        public string AnalysisTypeID;
    }

    public class AnalysisType
    {
        public long ID;
        public string Description;
        public bool Active;
        public List<AnalysisCategory> AnalysisCategories;
    }

    public class AnalysisMappings
    {
        public List<AnalysisType> AnalysisTypes;
    }

    /// <summary>A POS revenue centre and the ledger account and accounting item it posts to.</summary>
    public class RevCentreMapping
    {
        public int PosRevenueID;
        public string Name;
        public string GLAccount;
        public long AccountingID;
        public string InternalGUID;
        public bool IsActive;
    }

    /// <summary>
    /// What the accounting package gave back for one object (SdlPastelMappings): the record the
    /// mapping belongs to (the key that is set) and the column UpdateFieldName to store the value in.
    /// </summary>
    public struct AddLinkStruct
    {
        public string UpdateFieldName;
        public long Pastel_InternalID;
        public Guid InternalGuid;
        public string InternalCode;
        public bool IsTax;
        public int TaxID;
        public int InvoiceID;
        public int TransactionID;
        public int Link_TransactionID;
        public int AccountID;
        public int ContactID;
        public int ReservationID;
        public int ProductID;
        public int PaymentTypeID;
        public int ExpenseTypeID;
        public int LevyID;
        public int PosRevenueID;
    }

    /// <summary>
    /// The shared part of the exports to the accounting package's web API: its address and
    /// credentials, the posting itself, the mappings of the IDs it returns, and the SQL pieces the
    /// export queries share.
    /// </summary>
    public partial class SdlAccountingExports
    {
        private static bool mIsPost;
        private static long mOldAccTaxTypeID;
        private static long mOldTaxTypeID;
        private static long mOldLongTaxTypeID;

        private static string mBaseUrl
        {
            get { return Properties.Settings.Default.AccountingApiUrl; }
        }

        private static string mApikey
        {
            get { return SdlCache.ActiveVenue.PastelApiKey; }
        }

        private static void getCredentials(out string pUserName, out string pPassword)
        {
            pUserName = SdlCache.ActiveVenue.PastelUserName;
            pPassword = SdlCache.ActiveVenue.PastelPassword;
        }

        /// <summary>
        /// Posts pData to the API's pAction. True when the answer is an object with the saved ID; else
        /// pResponse holds the answer or the error.
        /// </summary>
        private static bool getWebResponse(string pAction, JObject pData, ref string pResponse, int pExportID = -1, bool pLogRequest = true)
        {
            getCredentials(out string lUserName, out string lPassword);
            WebRequests.RequestStruct lRequest = new WebRequests.RequestStruct
            {
                Method = "POST",
                DoCredentials = true,
                UserName = lUserName,
                Password = lPassword,
                ContentType = "application/json",
                Data = pData.ConvertJsonToString(),
                URL = mBaseUrl + pAction + "?apikey=" + mApikey + "&companyid=" + SdlCache.ActiveVenue.PastelCompanyID,
                LogType = Utils.LogType.Accounting
            };
            if (pLogRequest)
                Utils.WriteLog("Export " + pExportID + " " + pAction + ": " + lRequest.Data, Utils.LogType.Accounting, false);
            pResponse = WebRequests.DoWebRequest(lRequest);
            if (string.IsNullOrEmpty(pResponse) || !pResponse.StartsWith("{"))
                return false;
            JObject lAnswer = JObject.Parse(pResponse);
            return !lAnswer["ID"].IsNullOrEmpty();
        }

        private static AddLinkStruct initStruct()
        {
            return new AddLinkStruct
            {
                UpdateFieldName = "Pastel_InternalID",
                Pastel_InternalID = -1,
                TaxID = -1,
                InvoiceID = -1,
                TransactionID = -1,
                Link_TransactionID = -1,
                AccountID = -1,
                ContactID = -1,
                ReservationID = -1,
                ProductID = -1,
                PaymentTypeID = -1,
                ExpenseTypeID = -1,
                LevyID = -1,
                PosRevenueID = -1
            };
        }

        /// <summary>
        /// Stores the returned value in the mapping of the record pLink names (the first key that
        /// is set), adding the mapping when there is none.
        /// </summary>
        internal static bool addLink(AddLinkStruct pLink)
        {
            string lKey = pLink.IsTax || pLink.TaxID != -1 ? "TaxID" : pLink.InvoiceID > 0 ? "InvoiceID" : pLink.Link_TransactionID > 0 ? "Link_TransactionID"
                : pLink.TransactionID > 0 ? "TransactionID" : pLink.AccountID > 0 ? "AccountID" : pLink.ContactID > 0 ? "ContactID" : pLink.ProductID > 0 ? "ProductID"
                : pLink.PaymentTypeID > 0 ? "PaymentTypeID" : pLink.ExpenseTypeID > 0 ? "ExpenseTypeID" : pLink.LevyID > 0 ? "LevyID" : pLink.PosRevenueID > 0 ? "PosRevenueID" : null;
            if (lKey == null || string.IsNullOrEmpty(pLink.UpdateFieldName)) return false;
            int lKeyValue = (int)typeof(AddLinkStruct).GetField(lKey).GetValue(pLink);
            object lValue = pLink.UpdateFieldName == "InternalGuid" ? (object)pLink.InternalGuid
                : pLink.UpdateFieldName == "InternalCode" ? (object)(pLink.InternalCode ?? "") : pLink.Pastel_InternalID;
            try
            {
                using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
                {
                    lDb.CreateCommand("UPDATE SdlPastelMappings SET " + pLink.UpdateFieldName + "=@Value WHERE " + lKey + "=@Key");
                    lDb.AddParameter("@Value", lValue is Guid ? DbType.Guid : lValue is string ? DbType.String : DbType.Int64, lValue, ParameterDirection.Input);
                    lDb.AddParameter("@Key", DbType.Int32, lKeyValue, ParameterDirection.Input);
                    if (lDb.ExecuteNonQuery() > 0) return true;
                    lDb.CreateCommand("INSERT INTO SdlPastelMappings (" + lKey + "," + pLink.UpdateFieldName + ") VALUES (@Key,@Value)");
                    lDb.AddParameter("@Value", lValue is Guid ? DbType.Guid : lValue is string ? DbType.String : DbType.Int64, lValue, ParameterDirection.Input);
                    lDb.AddParameter("@Key", DbType.Int32, lKeyValue, ParameterDirection.Input);
                    return lDb.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx, Utils.LogType.Accounting);
                return false;
            }
        }

        /// <summary>The exports from pStartExportID to pExportID: "Pastel_ExportID&gt;=@StartExportID AND Pastel_ExportID&lt;=@ExportID", the parameters addIDParameters gives.</summary>
        private static string getIDString(int pStartExportID, int pExportID)
        {
            return "Pastel_ExportID>=@StartExportID AND Pastel_ExportID<=@ExportID";
        }

        private static void addIDParameters(IDatabase pDB, int pStartExportID, int pExportID)
        {
            pDB.AddParameter("@StartExportID", DbType.Int32, pStartExportID, ParameterDirection.Input);
            pDB.AddParameter("@ExportID", DbType.Int32, pExportID, ParameterDirection.Input);
        }

        private static string getIDString(string pAlias, int pStartExportID, int pExportID)
        {
            return pAlias + "." + getIDString(pStartExportID, pExportID).Replace(" AND ", " AND " + pAlias + ".");
        }

        /// <summary>
        /// When posting, leaves out records that already have a mapping (were uploaded before):
        /// " AND I.InvoiceID NOT IN (SELECT M.InvoiceID FROM SdlPastelMappings M ...)"; nothing for a
        /// report.
        /// </summary>
        private static string exludeUploaded(string pMappingField, string pKey)
        {
            if (!mIsPost) return "";
            return " AND " + pKey + " NOT IN (SELECT M." + pMappingField + " FROM SdlPastelMappings M WITH (NOLOCK) WHERE M." + pMappingField + " IS NOT NULL AND M.Pastel_InternalID IS NOT NULL)";
        }

        /// <summary>The text cut to the 100 characters the package keeps.</summary>
        private static string trimName(string pName)
        {
            pName = (pName ?? "").Trim();
            return pName.Length > 100 ? pName.Substring(0, 100) : pName;
        }

        /// <summary>Stores the venue's zero-tax and accommodation-tax item IDs.</summary>
        private static void saveVenueDetail()
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("UPDATE SdVenues SET PastelZeroTaxItemID=@Zero,PastelAccommodationTaxItemID=@Accom WHERE VenueID=@VenueID");
                lDb.AddParameter("@Zero", DbType.Int64, SdlCache.ActiveVenue.PastelZeroTaxItemID, ParameterDirection.Input);
                lDb.AddParameter("@Accom", DbType.Int64, SdlCache.ActiveVenue.PastelAccommodationTaxItemID, ParameterDirection.Input);
                lDb.AddParameter("@VenueID", DbType.Int32, SdlCache.ActiveVenue.VenueID, ParameterDirection.Input);
                lDb.ExecuteNonQuery();
            }
        }

        private static object mappingOfTax(string pColumn, int pTaxID)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("SELECT TOP 1 " + pColumn + " FROM SdlPastelMappings WHERE TaxID=@TaxID AND " + pColumn + " IS NOT NULL");
                lDb.AddParameter("@TaxID", DbType.Int32, pTaxID, ParameterDirection.Input);
                object lValue = lDb.ExecuteScalar();
                return lValue == DBNull.Value ? null : lValue;
            }
        }

        /// <summary>The package's ID of a tax (negative IDs are the old VAT rates); 0 when not mapped.</summary>
        private static long getSageTaxID(int pTaxID)
        {
            object lID = mappingOfTax("Pastel_InternalID", pTaxID);
            return lID == null ? 0 : Convert.ToInt64(lID);
        }

        private static string getInternalCode(int pTaxID)
        {
            object lCode = mappingOfTax("InternalCode", pTaxID);
            return lCode == null ? "" : lCode.ToString();
        }

        /// <summary>
        /// The package's tax type of a line: its mapped type, else the old VAT type of the old rates
        /// (14%, 8.4% long stay) or the zero-tax item.
        /// </summary>
        private static long getTaxTypeID(int pTaxTypeID, double pPercentage)
        {
            if (pTaxTypeID > 0) return pTaxTypeID;
            if (pPercentage == 14) return mOldTaxTypeID;
            if (pPercentage == 8.4) return mOldLongTaxTypeID;
            if (pPercentage == 0) return SdlCache.ActiveVenue.PastelZeroTaxItemID;
            return 0;
        }

        /// <summary>A copy of the invoice whose lines without a quantity are sent as one unit of their total.</summary>
        private static JObject fixSageQTYBug(JObject pInvoice)
        {
            JObject lInvoice = (JObject)pInvoice.DeepClone();
            foreach (JObject lLine in lInvoice["Lines"].GetArray())
            {
                if (lLine["Quantity"].GetValue<decimal>() > 0) continue;
                lLine["Quantity"] = 1;
                lLine["UnitPriceInclusive"] = lLine["Total"];
                lLine["UnitPriceExclusive"] = lLine["Exclusive"];
            }
            return lInvoice;
        }

        /// <summary>The closing date of the last export that was sent; the SQL minimum date when none was.</summary>
        private static DateTime GetClosedAccountingDate(int pAccountingSystem, int pExportType)
        {
            using (IDatabase lDb = DatabaseHandler.GetDatabaseHandler())
            {
                lDb.CreateCommand("SELECT MAX(DateClosed) FROM SdlAccountingExports WHERE DateExported IS NOT NULL");
                object lDate = lDb.ExecuteScalar();
                return lDate == null || lDate == DBNull.Value ? SqlDateTime.MinValue.Value : Convert.ToDateTime(lDate);
            }
        }

        /// <summary>SQL for the POS revenue centre of the transaction pAlias: its terminal's revenue group.</summary>
        private static string GetPosRevIDString(string pAlias = "SdTransactions")
        {
            return "(SELECT TOP 1 PT.RevGroup FROM SdPosTerminals PT WITH (NOLOCK) WHERE PT.TerminalNo=" + pAlias + ".TerminalID)";
        }
    }
}
