/*
 * Builds the tax types, tax mappings, account categories, analysis types and revenue-centre
 * mappings that the accounting export works with. Taxes assembles JSON tax objects from fixed
 * entries, venue settings and SdlTaxes rows and hands them to the caller. When posting, it sends
 * each object to TaxType/Save and stores the returned IDs either on the active venue or as mapping
 * links. GetTaxMappings reads the same tax rows into TaxMappings records without any web call.
 * GetAccountCategories and GetAnalysisTypes fetch lists from the web service for pastelODBC venues
 * only, and LoadRevCentreMapping queries revenue centres with their GL accounts and mapping IDs.
 * All of them read SdlCache.ActiveVenue to decide which accounting system is in use.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SBase;
using static BelraBex.Structs;
using static DatabaseHandlers.DatabaseHandler;
using static SBase.WebRequests;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        #region Taxes

        /// <summary>
        /// Returns true only when every step succeeds. pObjList receives each built object even
        /// when posting later fails, and pDoPost false only builds the list. pMessage collects
        /// distinct error texts from the service, separated by newlines.
        /// </summary>
        private static bool Taxes(ref JArray pObjList, ref String pMessage, bool pDoPost = true)
        {
            // Only pastelODBC, Sage300ERP and xero venues have tax types. Any other system returns
            // true at once, leaving pObjList untouched and skipping the refresh of the three old
            // tax type IDs at the end.
            if (SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.pastelODBC &&
                SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.Sage300ERP &&
                SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.xero)
            {
                return true;
            }
            // Receives the mapping ID read from reader column 3 or 6, and is reused for every row.
            Int64 lTaxID;

            var lSuccess = true;

            var lObj = new JObject();
            // Every object is collected here first, so the copy into pObjList and the posting loop
            // both walk the same set in the same order.
            var lArray = new List<JObject>();

            String lSql;

            try
            {
                // Systems other than Sage300ERP get three fixed entries with TaxIDs -1, -2 and -3
                // and fractional rates 0.14, 0.14 and 0.084. Their ID and InternalCode come from
                // getSageTaxID and getInternalCode, called with the same negative keys.
                if (SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.Sage300ERP)
                {
                    lObj = new JObject
                    {
                        ["ID"] = getSageTaxID(-1),
                        ["TaxID"] = (-1),
                        ["Name"] = "Old Standard Accommodation",
                        ["IsDefault"] = false,
                        ["IsManualTax"] = false,
                        ["Percentage"] = .14,
                        ["ZeroTaxItem"] = false,
                        ["PurchasesTaxItem"] = false,
                        ["AccommodationTaxItem"] = false,
                        ["InternalCode"] = getInternalCode(-1)
                    };
                    lArray.Add(lObj);
                    lObj = new JObject
                    {
                        ["ID"] = getSageTaxID(-2),
                        ["TaxID"] = (-2),
                        ["Name"] = "Old VAT",
                        ["IsDefault"] = false,
                        ["IsManualTax"] = false,
                        ["Percentage"] = .14,
                        ["ZeroTaxItem"] = false,
                        ["PurchasesTaxItem"] = false,
                        ["AccommodationTaxItem"] = false,
                        ["InternalCode"] = getInternalCode(-2)
                    };
                    lArray.Add(lObj);
                    lObj = new JObject
                    {
                        ["ID"] = getSageTaxID(-3),
                        ["TaxID"] = (-3),
                        ["Name"] = "Old VAT - Long Stay",
                        ["IsDefault"] = false,
                        ["IsManualTax"] = false,
                        ["Percentage"] = .084,
                        ["ZeroTaxItem"] = false,
                        ["PurchasesTaxItem"] = false,
                        ["AccommodationTaxItem"] = false,
                        ["InternalCode"] = getInternalCode(-3)
                    };
                    lArray.Add(lObj);
                }

                // The Zero Tax entry is added for every supported system. It has no TaxID, and its
                // ID reuses the venue's stored zero-tax item ID when that is positive, otherwise
                // 0. A successful post writes the returned ID back to the venue further down.
                lObj = new JObject
                {
                    ["Name"] = "Zero Tax",
                    ["Percentage"] = 0.0,
                    ["IsDefault"] = false,
                    ["IsManualTax"] = false,
                    ["ZeroTaxItem"] = true,
                    ["PurchasesTaxItem"] = false,
                    ["AccommodationTaxItem"] = false,
                    ["ID"] = SdlCache.ActiveVenue.PastelZeroTaxItemID > 0
                        ? SdlCache.ActiveVenue.PastelZeroTaxItemID
                        : 0,
                    ["InternalCode"] = "NONE"
                };
                lArray.Add(lObj);

                // Cached percentages are whole numbers and are divided by 100 for the JSON
                // Percentage field. With the fallback of 15, a name reads "Standard Accommodation
                // - 15" and its Percentage is 0.15.
                var lDefaultTaxID = SdlCache.GetDefaultTaxID();
                var lTaxPercentage = SdlCache.GetTaxInfo(lDefaultTaxID).mPercentage;

                // A missing or zero default rate (zero or negative percentage) falls back to 15,
                // so the built entries never carry a 0 rate.
                if (lTaxPercentage <= 0)
                {
                    lTaxPercentage = 15;
                }

                // Sage300ERP gets a Purchases Tax entry instead of the accommodation one. It
                // carries only the venue's purchases code, with no ID or TaxID, and it is never
                // posted because posting skips Sage300ERP.
                if (SdlCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystems.Sage300ERP)
                {
                    lObj = new JObject
                    {
                        ["Name"] = "Purchases Tax - " + lTaxPercentage,
                        ["Percentage"] = lTaxPercentage / 100,
                        ["IsDefault"] = false,
                        ["IsManualTax"] = false,
                        ["ZeroTaxItem"] = false,
                        ["PurchasesTaxItem"] = true,
                        ["AccommodationTaxItem"] = false,
                        ["InternalCode"] = !String.IsNullOrEmpty(SdlCache.ActiveVenue.PastelPurchasesTaxItemCode)
                            ? SdlCache.ActiveVenue.PastelPurchasesTaxItemCode
                            : ""
                    };
                    lArray.Add(lObj);
                }

                // Other systems get an accommodation entry tied to the default TaxID. Its ID is
                // the venue's stored accommodation item ID when positive, else 0, and a missing
                // code becomes "".
                if (SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.Sage300ERP)
                {
                    lObj = new JObject
                    {
                        ["TaxID"] = lDefaultTaxID,
                        ["Percentage"] = lTaxPercentage / 100,
                        ["Name"] = "Standard Accommodation - " + lTaxPercentage,
                        ["IsDefault"] = false,
                        ["IsManualTax"] = false,
                        ["ZeroTaxItem"] = false,
                        ["PurchasesTaxItem"] = false,
                        ["AccommodationTaxItem"] = true,
                        ["ID"] = SdlCache.ActiveVenue.PastelAccommodationTaxItemID > 0
                            ? SdlCache.ActiveVenue.PastelAccommodationTaxItemID
                            : 0,
                        ["InternalCode"] = !String.IsNullOrEmpty(SdlCache.ActiveVenue.PastelAccommodationTaxItemCode)
                            ? SdlCache.ActiveVenue.PastelAccommodationTaxItemCode
                            : ""
                    };
                    lArray.Add(lObj);
                }

                // Columns are: 0 TaxID, 1 Percentage, 2 Name, 3 mapping internal ID for the TaxID,
                // 4 RuleActive, 5 RulePercentage, 6 mapping internal ID for the negated TaxID, 7
                // code for the TaxID and 8 code for the negated TaxID. TOP 1 keeps each subquery
                // to a single value when several mapping rows share a TaxID.
                lSql =
                    "SELECT TaxID,Percentage,Name,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),RuleActive,RulePercentage,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1)),(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1)) FROM SdlTaxes WHERE (IsActive=" +
                    SQLBoolean(true);
                // For Sage300ERP, inactive taxes are also included when any transaction using them
                // as Tax1 is already in a sales recon, month end or accounting export. Taxes still
                // referenced by processed transactions therefore keep appearing.
                if (SdlCache.ActiveVenue.AccountingSystem == (int) Enums.AccountingSystems.Sage300ERP)
                {
                    lSql += " OR ((IsActive=" + SQLBoolean(false) +
                            ") AND ((SELECT COUNT(*) FROM SdTransactions WITH (NOLOCK) WHERE Tax1_TaxID=SdlTaxes.TaxID AND (SalesReconID IS NOT NULL OR MonthEndID IS NOT NULL OR Pastel_ExportID IS NOT NULL)) > 0))";
                }
                // Closes the parenthesis opened after WHERE, so the Sage300ERP OR branch stays
                // grouped with the IsActive test.
                lSql += ")";

                using (var lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSql);
                    lDb.SetCommandTimeout();
                    using (var lrs = lDb.ExecuteReader())
                    {
                        while (lrs.Read())
                        {
                            // Each row yields a base tax object. For example, a tax named VAT at
                            // 15 becomes "VAT - 15" with Percentage 0.15.
                            lObj = new JObject {["TaxID"] = lDb.SQLGetId(lrs, 0)};
                            lTaxPercentage = lrs.GetDouble(1);
                            lObj["Percentage"] = lTaxPercentage / 100.0;
                            lObj["Name"] = lDb.SQLGetString(lrs, 2) + " - " + lTaxPercentage;
                            lObj["IsDefault"] = false;
                            lObj["IsManualTax"] = false;
                            lObj["ZeroTaxItem"] = false;
                            lObj["PurchasesTaxItem"] = false;
                            lObj["AccommodationTaxItem"] = false;

                            lTaxID = lDb.SQLGetLongId(lrs, 3);
                            // A missing or non-positive mapping ID is sent as 0; the long cast
                            // keeps both branches the same type.
                            lObj["ID"] = lTaxID > 0 ? lTaxID : (long) 0;
                            var lpastelInternalCode = lDb.SQLGetString(lrs, 7);
                            lObj["InternalCode"] = String.IsNullOrEmpty(lpastelInternalCode)
                                ? ""
                                : lDb.SQLGetString(lrs, 7);

                            lArray.Add(lObj);
                            // When RuleActive is set, a second long-stay object is added with the
                            // negated TaxID, for example 4 becoming -4. It uses RulePercentage and
                            // mapping columns 6 and 8, which match the TaxID * -1 lookups in the
                            // query.
                            if (lrs.GetBoolean(4))
                            {
                                lObj = new JObject {["TaxID"] = lDb.SQLGetId(lrs, 0) * -1};
                                lTaxPercentage = lrs.GetDouble(5);
                                lObj["Percentage"] = lTaxPercentage / 100;
                                lObj["Name"] = lDb.SQLGetString(lrs, 2) + " - Long Stay - " + lTaxPercentage;
                                lObj["IsDefault"] = false;
                                lObj["IsManualTax"] = false;
                                lObj["ZeroTaxItem"] = false;
                                lObj["PurchasesTaxItem"] = false;
                                lObj["AccommodationTaxItem"] = false;

                                lTaxID = lDb.SQLGetLongId(lrs, 6);
                                lObj["ID"] = lTaxID > 0 ? lTaxID : (long) 0;
                                var lLongStayInternalCode = lDb.SQLGetString(lrs, 8);
                                lObj["InternalCode"] = String.IsNullOrEmpty(lLongStayInternalCode)
                                    ? ""
                                    : lDb.SQLGetString(lrs, 8);
                                lArray.Add(lObj);
                            }
                        }
                    }
                }
                // Objects reach the caller before any posting, so a later post failure still
                // leaves them in pObjList. An exception thrown earlier, during the query, leaves
                // pObjList unchanged.
                foreach (var lJObject in lArray)
                {
                    pObjList.Add(lJObject);
                }

                // Posting happens only when pDoPost is set and the system is not Sage300ERP; for
                // Sage300ERP the list is built only.
                if (pDoPost && (SdlCache.ActiveVenue.AccountingSystem != (int) Enums.AccountingSystems.Sage300ERP))
                {
                    foreach (var lJObject in lArray)
                    {
                        var lWebResponse = "";
                        // Each object is posted on its own, and a failure does not stop the loop.
                        // The response text is appended to pMessage only if it is not already
                        // there.
                        if (!getWebResponse("TaxType/Save", lJObject, ref lWebResponse))
                        {
                            lSuccess = false;
                            if (!pMessage.Contains(lWebResponse))
                            {
                                pMessage += (String.IsNullOrEmpty(pMessage) ? "" : "\n") + lWebResponse;
                            }
                        }
                        else
                        {
                            // A successful response is parsed for its ID. A parse or cast
                            // exception jumps to the catch, ending the loop with false.
                            lObj = JObject.Parse(lWebResponse);

                            // The returned ID is routed by flag. Zero-tax and accommodation IDs go
                            // onto the venue and are persisted by saveVenueDetail. Every other
                            // entry, including the fixed negative ones and long-stay rows, becomes
                            // a Pastel_InternalID link keyed by its TaxID.
                            if ((Boolean) lJObject["ZeroTaxItem"])
                            {
                                SdlCache.ActiveVenue.PastelZeroTaxItemID = (Int64) lObj["ID"];
                                saveVenueDetail();
                            }
                            else if ((Boolean) lJObject["AccommodationTaxItem"])
                            {
                                SdlCache.ActiveVenue.PastelAccommodationTaxItemID = (Int64) lObj["ID"];
                                saveVenueDetail();
                            }
                            else
                            {
                                var lStruct = initStruct();
                                lStruct.IsTax = true;
                                lStruct.UpdateFieldName = "Pastel_InternalID";
                                lStruct.Pastel_InternalID = (Int64) lObj["ID"];
                                // For long-stay and fixed entries this TaxID is negative, which is
                                // the key the TaxID * -1 subqueries look up.
                                lStruct.TaxID = (Int32) lJObject["TaxID"];
                                if (!addLink(lStruct))
                                {
                                    lSuccess = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                // The exception is logged and the method reports failure. Objects already added to
                // pObjList and links already saved remain.
                Utils.WriteLog(lEx, Utils.LogType.Accounting);
                lSuccess = false;
            }

            // Reached after success or a caught exception alike, so these three fields are
            // refreshed on every run that passed the system check.
            mOldAccTaxTypeID = getSageTaxID(-1);
            mOldTaxTypeID = getSageTaxID(-2);
            mOldLongTaxTypeID = getSageTaxID(-3);

            return lSuccess;
        }

        #endregion
        
        #region Tax Mappings

        /// <summary>
        /// Reads the same tax rows as Taxes and adds a purchases entry at the end, with no web
        /// calls. Unlike Taxes, it always includes inactive taxes with processed transactions,
        /// keeps whole-number percentages instead of fractions, and records IsActive.
        /// </summary>
        public static List<TaxMappings> GetTaxMappings()
        {
            List<TaxMappings> lRetVal = new List<TaxMappings>();
            TaxMappings lMapping = new TaxMappings();
            // Column order differs from the Taxes query: 0 TaxID, 1 Percentage, 2 Name, 3
            // RuleActive, 4 RulePercentage, 5 code for the TaxID, 6 code for the negated TaxID and
            // 7 IsActive.
            String lSql = "SELECT TaxID,Percentage,Name,RuleActive,RulePercentage,(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=SdlTaxes.TaxID),(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=(SdlTaxes.TaxID * -1)),IsActive FROM SdlTaxes WHERE (IsActive="
                          + SQLBoolean(true) + " OR ((IsActive=" + SQLBoolean(false) +
                          ") AND ((SELECT COUNT(*) FROM SdTransactions WITH (NOLOCK) WHERE Tax1_TaxID=SdlTaxes.TaxID AND (SalesReconID IS NOT NULL OR MonthEndID IS NOT NULL OR Pastel_ExportID IS NOT NULL)) > 0)))";
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(lSql);
                lDB.SetCommandTimeout();
                using (DbDataReader lrs = lDB.ExecuteReader())
                {
                    while (lrs.Read())
                    {
                        lMapping = new TaxMappings();
                        lMapping.TaxID = lDB.SQLGetId(lrs, 0);
                        lMapping.Percentage = lrs.GetDouble(1);
                        // Percentage stays a whole number here, so a 15 tax is named "Name - 15"
                        // and stored as 15, not 0.15.
                        lMapping.Name = lDB.SQLGetString(lrs, 2) + " - " + lMapping.Percentage;

                        String lpastelInternalCode = lDB.SQLGetString(lrs, 5);
                        lMapping.InternalCode = String.IsNullOrEmpty(lpastelInternalCode)
                            ? ""
                            : lDB.SQLGetString(lrs, 5);
                        lMapping.IsLongStay = false;
                        lMapping.IsActive = lDB.SQLGetBoolean(lrs, 7);

                        lRetVal.Add(lMapping);
                        // When RuleActive is set, a long-stay record follows the base one. It has
                        // the negated TaxID and IsLongStay set, and it shares the base tax's
                        // IsActive.
                        if (lrs.GetBoolean(3))
                        {
                            lMapping = new TaxMappings();
                            lMapping.TaxID = lDB.SQLGetId(lrs, 0) * -1;
                            lMapping.IsLongStay = true;
                            lMapping.Percentage = lrs.GetDouble(4);
                            lMapping.Name = lDB.SQLGetString(lrs, 2) + " - Long Stay - " + lMapping.Percentage;
                            String lLongStayInternalCode = lDB.SQLGetString(lrs, 6);

                            lMapping.InternalCode = String.IsNullOrEmpty(lLongStayInternalCode)
                                ? ""
                                : lDB.SQLGetString(lrs, 6);
                            lMapping.IsActive = lDB.SQLGetBoolean(lrs, 7);
                            lRetVal.Add(lMapping);
                        }
                    }
                }
            }

            // Uses the same default-rate fallback of 15 as Taxes.
            var lDefaultTaxID = SdlCache.GetDefaultTaxID();
            var lTaxPercentage = SdlCache.GetTaxInfo(lDefaultTaxID).mPercentage;

            if (lTaxPercentage <= 0)
            {
                lTaxPercentage = 15;
            }

            // Appended for every accounting system. It carries the default tax's TaxID, so it
            // shares that TaxID with the default tax's own row and is told apart only by
            // IsPurchases. Its InternalCode is taken from the venue as is, without the
            // empty-string normalisation used above.
            lRetVal.Add(new TaxMappings
            {
                TaxID = lDefaultTaxID,
                IsPurchases = true,
                Percentage = lTaxPercentage,
                Name = "Purchases Tax - " + lTaxPercentage,
                InternalCode = SdlCache.ActiveVenue.PastelPurchasesTaxItemCode,
                IsActive = true
            });

            return lRetVal;
        }

        #endregion
        #region Account Categories

        /// <summary>
        /// Applies to pastelODBC venues only; others get an empty list. An empty response also
        /// returns an empty list without a message.
        /// </summary>
        public static List<AccountingCategory> GetAccountCategories(ref String pMessage)
        {
            List<AccountingCategory> lRetVal = new List<AccountingCategory>();
            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystems.pastelODBC)
            {
                return lRetVal;
            }
            try
            {
                getCredentials(out var lUsername, out var lPassword);
                // Credentials come from getCredentials, and the URL combines the shared base URL,
                // API key and the venue's company ID.
                var lRequest = new RequestStruct { Method = "GET", DoCredentials = true, UserName = lUsername, Password = lPassword, URL = mBaseUrl + "AccountCategory/Get?apikey=" + mApikey + "&companyid=" + SdlCache.ActiveVenue.PastelCompanyID, LogType = SBase.Utils.LogType.Accounting };

                String lResponse = SBase.WebRequests.DoWebRequest(lRequest);
                if (!String.IsNullOrEmpty(lResponse))
                {
                    // Any response not starting with "{" is treated as error text and appended
                    // once to pMessage.
                    if (!lResponse.StartsWith("{"))
                    {
                        if (!pMessage.Contains(lResponse))
                        {
                            pMessage += (String.IsNullOrEmpty(pMessage) ? "" : "\n") + lResponse;
                        }
                    }
                    else
                    {
                        JObject lObj = JObject.Parse(lResponse);
                        // Each entry of the Results array becomes a category with its Description
                        // and integer ID.
                        foreach (JObject lRes in lObj["Results"].GetArray())
                        {
                            lRetVal.Add(new AccountingCategory
                            {
                                Description = JsonExtensions.GetValue<string>(lRes["Description"]),
                                ID = JsonExtensions.GetValue<int>(lRes["ID"])
                            });
                        }
                        // A synthetic Bank category with ID -1 is appended after the service's
                        // list, but only when a JSON response was parsed.
                        lRetVal.Add(new AccountingCategory
                        {
                            Description = "Bank",
                            ID = -1
                        });
                    }
                }
            }
            catch (Exception lEx)
            {
                // An exception replaces pMessage entirely instead of appending, discarding earlier
                // text; categories read before the failure are still returned.
                pMessage = lEx.Message;
                Utils.WriteLog(lEx,Utils.LogType.Accounting);
            }
            return lRetVal;
        }

        #endregion
        #region Analysis Mapping

        /// <summary>
        /// Wraps GetAnalysisTypes, so it is empty for any system other than pastelODBC.
        /// </summary>
        public static AnalysisMappings GetAnalysisMappings()
        {
            AnalysisMappings lRetVal = new AnalysisMappings();
            lRetVal.AnalysisTypes = GetAnalysisTypes();
            return lRetVal;
        }

        /// <summary>
        /// Uses the same request pattern as GetAccountCategories but has no message parameter.
        /// Non-JSON responses are dropped silently, and exceptions are only logged, returning
        /// whatever was read so far.
        /// </summary>
        public static List<AnalysisType> GetAnalysisTypes()
        {
            List<AnalysisType> lRetVal = new List<AnalysisType>();

            if (SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystems.pastelODBC)
            {
                return lRetVal;
            }
            try
            {
                getCredentials(out var lUsername, out var lPassword);
                var lRequest = new RequestStruct { Method = "GET", DoCredentials = true, UserName = lUsername, Password = lPassword, URL = mBaseUrl + "AnalysisType/Get?apikey=" + mApikey + "&companyid=" + SdlCache.ActiveVenue.PastelCompanyID, LogType = SBase.Utils.LogType.Accounting };

                String lResponse = SBase.WebRequests.DoWebRequest(lRequest);
                if (!String.IsNullOrEmpty(lResponse))
                {
                    if (lResponse.StartsWith("{"))
                    {
                        JObject lObj = JObject.Parse(lResponse);

                        foreach (JObject lRes in lObj["Results"].GetArray())
                        {
                            var lItem = new AnalysisType
                            {
                                Description = JsonExtensions.GetValue<string>(lRes["Description"]),
                                ID = JsonExtensions.GetValue<long>(lRes["ID"]),
                                Active = JsonExtensions.GetValue<bool>(lRes["Active"]),
                                AnalysisCategories = new List<AnalysisCategory>()
                            };

                            // Each type's nested AnalysisCategories array is converted too, with
                            // AnalysisTypeID read as a string.
                            foreach (JObject lCategory in lRes["AnalysisCategories"].GetArray())
                            {
                                lItem.AnalysisCategories.Add(new AnalysisCategory
                                {
                                    AnalysisTypeID = JsonExtensions.GetValue<string>(lCategory["AnalysisTypeID"]),
                                    Description = JsonExtensions.GetValue<string>(lCategory["Description"]),
                                    ID = JsonExtensions.GetValue<long>(lCategory["ID"])
                                });
                            }

                            // Only the type's Description is normalised from null to empty;
                            // category descriptions are kept as read.
                            if (lItem.Description == null)
                            {
                                lItem.Description = String.Empty;
                            }
                            lRetVal.Add(lItem);
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx, Utils.LogType.Accounting);
            }
            return lRetVal;
        }

        #endregion
        #region Rev Centre Mapping


        /// <summary>
        /// Returns revenue centres with their GL account, mapping ID, GUID and active flag. The
        /// WHERE clause decides which inactive centres still appear, based on terminals and on
        /// transactions awaiting export.
        /// </summary>
        public static List<RevCentreMapping> LoadRevCentreMapping()
        {
            List<RevCentreMapping> list = new List<RevCentreMapping>();
            {
                try
                {
                    // For xero, zeroAccounting and none, the "newer than the last export" bounds
                    // are dropped, so any transaction attached to a day end, month end or
                    // accounting export counts.
                    var exportAllSales = SdlCache.ActiveVenue.AccountingSystem ==
                                         (int)Enums.AccountingSystems.xero ||
                                         SdlCache.ActiveVenue.AccountingSystem ==
                                         (int)Enums.AccountingSystems.zeroAccounting ||
                                         SdlCache.ActiveVenue.AccountingSystem ==
                                         (int)Enums.AccountingSystems.none;
                    // Day-end transactions count only above the last exported recon: with last
                    // exported recon 10, SalesReconID must be >= 11, and with none exported the
                    // bound is -2. Each of the three fragments also requires the other two export
                    // kinds never to have been exported, so once one kind has exported, only that
                    // kind selects transactions.
                    String lSQLDayEnds = "(SdTransactions.SalesReconID IS NOT NULL"
                                         + (exportAllSales ? ""
                                             : " AND SdTransactions.SalesReconID >= ISNULL((SELECT TOP 1 D.SalesReconID FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY D.SalesReconID DESC) + 1,-2)")
                                         +
                                         " AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";
                    // Month-end bound: with last exported month end 5, MonthEndID must be > 5;
                    // with none exported, > 0.
                    String lSQLMonthEnds = "(SdTransactions.MonthEndID IS NOT NULL"
                                           + (exportAllSales ? ""
                                               : " AND SdTransactions.MonthEndID > ISNULL((SELECT TOP 1 M.MonthEndID FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY M.MonthEndID DESC),0)") +
                                           " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(A.AccountingExportID) FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";
                    // The accounting-export bound works like the month-end one, compared against
                    // the latest exported AccountingExportID or 0.
                    String lSQLAccExports = "(SdTransactions.Pastel_ExportID IS NOT NULL"
                                            + (exportAllSales ? ""
                                                : " AND SdTransactions.Pastel_ExportID > ISNULL((SELECT TOP 1 A.AccountingExportID FROM SdlAccountingExports A WITH (NOLOCK) WHERE DateExported IS NOT NULL ORDER BY A.AccountingExportID DESC),0)") +
                                            " AND ((SELECT COUNT(D.SalesReconID) FROM SdSalesRecon D WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0) AND ((SELECT COUNT(M.MonthEndID) FROM SdlMonthEnds M WITH (NOLOCK) WHERE DateExported IS NOT NULL) <= 0))";

                    // Columns are 0 PosRevenueID, 1 Name, 2 GL account falling back to the centre
                    // name, 3 Pastel_InternalID, 4 InternalGUID and 5 IsActive. Rows are active
                    // centres, inactive centres used by active terminals, and inactive centres
                    // used by inactive terminals that have at least one transaction matching the
                    // three fragments, compared through the expression from GetPosRevIDString.
                    String lSQL =
                        "SELECT RC.PosRevenueID,RC.Name,(ISNULL((SELECT TOP 1 G.GLAccount FROM SdlGLCodes G WITH (NOLOCK) WHERE G.PosRevenueID=RC.PosRevenueID),RC.Name)),(SELECT TOP 1 M.Pastel_InternalID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=RC.PosRevenueID),(SELECT TOP 1 M.InternalGUID FROM SdlPastelMappings M WITH (NOLOCK) WHERE M.PosRevenueID=RC.PosRevenueID),RC.IsActive FROM SdlPOSRevenueCentres RC WITH (NOLOCK) WHERE ((RC.IsActive="
                        + SQLBoolean(true) + ") OR ((RC.IsActive=" + SQLBoolean(false) +
                        ") AND (RC.PosRevenueID IN (SELECT PT.RevGroup FROM SdPosTerminals PT WITH (NOLOCK) WHERE PT.RevGroup IS NOT NULL AND PT.IsActive=" +
                        SQLBoolean(true) + "))) OR (((RC.IsActive=" + SQLBoolean(false) +
                        ") AND (RC.PosRevenueID IN (SELECT PT.RevGroup FROM SdPosTerminals PT WITH (NOLOCK) WHERE PT.RevGroup IS NOT NULL AND PT.IsActive=" +
                        SQLBoolean(false) + "))) AND (EXISTS (SELECT (SdTransactions.ProductID) FROM SdTransactions WITH (NOLOCK) WHERE ((" +
                        lSQLAccExports + ") OR (" + lSQLDayEnds + ") OR (" + lSQLMonthEnds + ")) AND RC.POSRevenueID=" +
                        GetPosRevIDString() + "))))";
                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lDB.CreateCommand(lSQL);
                        lDB.SetCommandTimeout();
                        using (DbDataReader lrs = lDB.ExecuteReader())
                        {
                            while (lrs.Read())
                            {
                                RevCentreMapping lMapping = new RevCentreMapping();
                                // Fields are read by position, so they must follow the SELECT
                                // column order above.
                                lMapping.PosRevenueID = lDB.SQLGetId(lrs, 0);
                                lMapping.Name = lDB.SQLGetString(lrs, 1);
                                lMapping.GLAccount = lDB.SQLGetString(lrs, 2);
                                lMapping.AccountingID = lDB.SQLGetLongId(lrs, 3);
                                lMapping.InternalGUID = lDB.SQLGetGuid(lrs, 4).ToString();
                                lMapping.IsActive = lDB.SQLGetBoolean(lrs, 5);
                                list.Add(lMapping);
                            }
                        }
                    }
                }
                catch (Exception lEx)
                {
                    // An exception is logged and the rows read before it are still returned.
                    Utils.WriteLog(lEx, Utils.LogType.Accounting);
                }
            }

            return list;
        }

        #endregion
    }
}
