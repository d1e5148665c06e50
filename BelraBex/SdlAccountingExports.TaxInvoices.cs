/*
 * Builds tax-invoice objects for an accounting export range and, when asked, saves each one
 * through the TaxInvoice/Save web call and records the returned ID against the invoice.
 * TaxInvoices runs up to two reader queries on one database handler. The first is an
 * opening-balance query that runs only when the range starts at export 1, and each of its rows
 * becomes a one-line invoice. The second is the main query, which returns one row per invoice
 * line; a running InvoiceID groups those rows into invoices. Both queries append JObjects to
 * pObjList, and the handler is disposed before posting starts. Posting then goes invoice by
 * invoice through getWebResponse and addLink and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace BelraBex {
    public partial class SdlAccountingExports {

        #region Finance Techologies
        /// <summary>
        /// Returns true when both queries ran and every invoice that has lines was saved and
        /// linked, or when posting was off. It returns false otherwise. pObjList is always replaced
        /// with a new list, so the caller's old contents are dropped, and it still holds every
        /// built invoice when posting stops early. pIsDetailedReport chooses between two shapes:
        /// one line per transaction link with no GROUP BY, or lines grouped by GL account and tax.
        /// A pAccountID above zero limits both queries to that account's invoices; the default of
        /// -1, or 0, takes all accounts.
        /// </summary>
        public static Boolean TaxInvoices(Boolean pDoPost, ref List<JObject> pObjList, Boolean pIsDetailedReport, int pStartExportID, int pExportID, out String pMessage, int pAccountID = -1) {
            // Recorded in the static mIsPost before anything else runs; because the field is
            // static, every call on this class shares that one value.
            mIsPost = pDoPost;
            pMessage = "";
            // obj, objLine and lines are shared by both readers and the posting loop. Each new
            // invoice or line assigns a fresh object rather than clearing the old one, so objects
            // already added to pObjList are never changed afterwards.
            JObject obj = new JObject();
            JObject objLine = new JObject();
            pObjList = new List<JObject>();
            JArray lines = new JArray();
            String sql = "";
            var invoiceList = new List<InvDetail>();
            // Both shared table names are resolved through SdlCache at run time and spliced into
            // the SQL text of both queries as literal table names.
            String SharedAccTable = SdlCache.GetSharedTableName("SdAccounts");
            String SharedConTable = SdlCache.GetSharedTableName("SdContacts");
            try {
                // Computed once before any query. It is true only for the Pastel accounting system
                // with PostSummaryTotals off, and it decides how the main query filters expense
                // type 13.
                Boolean AllowOpBalDateEdit = SdlCache.ActiveVenue.AccountingSystem == (int)Enums.AccountingSystems.Pastel && !SdlCache.ActiveVenue.PostSummaryTotals;
                // One handler serves both queries in turn. The inner finally disposes it even when
                // a query throws, and that exception then reaches the outer catch.
                IDatabase DBI = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler("");
                try {
                    //opening balances
                    #region OP BALS
                    string ProdCheck = String.Empty;
                    // Opening balances are read only when the export range starts at export 1, and
                    // only for invoices with Pastel_ExportID = 1; the normal line query below
                    // takes Pastel_ExportID > 1, so the two sets never overlap.
                    if (pStartExportID == 1) {
                        // This subquery text is spliced into the select three times. Each copy
                        // takes the GetPosRevIDString value from the first transaction whose link
                        // to the invoice is not cancelled.
                        string pInv_PosRevIDsQry = "(SELECT TOP 1 " + GetPosRevIDString("T") +
                            " FROM SdTransactions T WITH (NOLOCK) WHERE T.TransactionID IN (SELECt X.TransactionID FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND X.InvoiceID=I.InvoiceID))";
                        // Column ordinals: 0 InvoiceID, 2 IssueDate, 3 Comments, 4 customer
                        // mapping ID (by account, else by reservation and contact), 5 the
                        // invoice's own mapping ID, 6 ReservationID, 7 debtor name (account name,
                        // else contact first and last name), 8 ContactID, 9 AccountID, 10
                        // Pastel_ExportID, 11 AccountNumber, 12 summed amount, 13 customer guid,
                        // 14 invoice guid, 15 revenue mapping ID, 16 revenue ID, 17 revenue GL
                        // account. The reader below depends on this order.
                        sql = "SELECT I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments,isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," +
                            "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID),I.ReservationID,(CASE WHEN (I.AccountID IS NOT NULL) THEN (SELECT " + SharedAccTable + ".Name FROM " + SharedAccTable + " WHERE " + SharedAccTable + ".AccountID = I.AccountID) ELSE " +
                            "(SELECT(ISNULL(" + SharedConTable + ".FirstName, '') + ' ' + ISNULL(" + SharedConTable + ".LastName, '')) FROM " + SharedConTable + " WHERE " + SharedConTable + ".ContactID = I.ContactID) END),I.ContactID,I.AccountID,I.Pastel_ExportID,(SELECT AccountNumber FROM " + SharedAccTable + " WHERE " + SharedAccTable + ".AccountID=I.AccountID)," +
                            "(SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.InvoiceID=I.InvoiceID AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " OR (SxInvoiceTransaction.IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date AND SxInvoiceTransaction.TransactionID in (select TransactionID from SdTransactions where ((ExpenseTypeID is not null and DateEffective<=@Date) or (PaymentTypeID is not null and BankDate<=@Date)))))),isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," +
                            "(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID),(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PosRevenueID IS NOT NULL AND SdlPastelMappings.PosRevenueID = " + pInv_PosRevIDsQry + ")," + pInv_PosRevIDsQry +
                            ",(SELECT TOP 1 G2.GLAccount FROM SdlGLCodes G2 WHERE G2.PosRevenueID = " + pInv_PosRevIDsQry + ") FROM SdInvoices I WHERE " + getIDString("I", pStartExportID, pExportID) + exludeUploaded("InvoiceID", "I.InvoiceID") + (pAccountID > 0 ? " AND I.AccountID=" + pAccountID.ToString() : "") + " AND I.Pastel_ExportID = 1";
                        DBI.CreateCommand(sql, null);
                        // Called right after CreateCommand with the same range that went into
                        // getIDString, so the range filter's values are bound to this command. The
                        // main query repeats the same pair of calls.
                        addIDParameters(DBI, pStartExportID, pExportID);
                        DBI.SetCommandTimeout(0);
                        // @Date is the cut-off for allocated transactions counted into the opening
                        // balance; unallocated amounts are always counted.
                        DBI.AddParameter("@Date", DbType.DateTime, GetClosedAccountingDate(1, 3), ParameterDirection.Input);
                        using (DbDataReader DR = DBI.ExecuteReader()) {
                            while (DR.Read()) {
                                // Each opening-balance row is a whole invoice with exactly one
                                // line, so this reader needs no grouping by InvoiceID, unlike the
                                // main reader.
                                Int32 id = DBI.SQLGetId(DR, 0);
                                obj = new JObject();
                                obj["InvoiceID"] = id.ToString();
                                // DueDate and Date both take IssueDate from column 2.
                                obj["DueDate"] = DBI.SQLGetDateTime(DR, 2);
                                obj["Date"] = obj["DueDate"];
                                // Reference is the invoice ID, a slash and the invoice comments,
                                // passed through trimName. For example, invoice 512 with comments
                                // "Room 4" gives "512 / Room 4" before trimName.
                                obj["Reference"] = trimName(obj["InvoiceID"] + " / " + DBI.SQLGetString(DR, 3));
                                // The customer ID and guid start from the invoice's own customer
                                // mapping. The post-summary and cash-sale rules below may then
                                // replace them.
                                long pBookInvoicePosRevID = DBI.SQLGetLongId(DR, 4);
                                Guid pBookInvoicePosRevGuid = DBI.SQLGetGuid(DR, 13);
                                string pDebtor = DBI.SQLGetString(DR, 7);
                                // In post-summary mode an invoice with a contact is booked against
                                // the debtor control account instead of its own mapping.
                                if (SdlCache.ActiveVenue.PostSummary && DBI.SQLGetId(DR, 8) > 0) {
                                    pBookInvoicePosRevID = SdlCache.ActiveVenue.PastelGuestControlID;
                                    pBookInvoicePosRevGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                                }
                                // Invoices with no mapped customer fall back to the venue's
                                // cash-sale customer, and a blank debtor name becomes "Cash
                                // Sales".
                                if (pBookInvoicePosRevID <= 0) {
                                    pBookInvoicePosRevID = SdlCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (SdlCache.GuidIsNullOrEmpty(pBookInvoicePosRevGuid)) {
                                    pBookInvoicePosRevGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (String.IsNullOrEmpty(pDebtor)) {
                                    pDebtor = "Cash Sales";
                                }
                                obj["CustomerId"] = pBookInvoicePosRevID;
                                obj["CustomerGuid"] = pBookInvoicePosRevGuid;
                                // ID is the invoice's stored mapping ID, or 0 when there is none,
                                // so every object carries a numeric ID.
                                long pPastel_InternalID = DBI.SQLGetLongId(DR, 5);
                                obj["ID"] = (pPastel_InternalID > 0 ? pPastel_InternalID : 0);
                                // Only opening-balance invoices carry the invoice's own
                                // InternalGuid; main-query invoices carry ContactID instead.
                                obj["InternalGuid"] = DBI.SQLGetGuid(DR, 14);
                                obj["ResID"] = DBI.SQLGetId(DR, 6).ToString();
                                obj["Debtor"] = pDebtor;
                                obj["AccID"] = DBI.SQLGetId(DR, 9).ToString();
                                // Given the query's filter, this is always 1 for opening-balance
                                // rows.
                                obj["Pastel_ExportID"] = DBI.SQLGetId(DR, 10).ToString();
                                obj["AccountNumber"] = DBI.SQLGetString(DR, 11);
                                obj["Inclusive"] = true;
                                InvDetail invD = new InvDetail();
                                // The casts convert the string IDs stored just above, so both must
                                // hold integers or the outer catch ends the run.
                                invD.InvoiceID = (int)obj["InvoiceID"];
                                invD.Pastel_ExportID = (int)obj["Pastel_ExportID"];
                                invoiceList.Add(invD);
                                obj["Lines"] = new JArray();
                                // lines is replaced for every row, so no line from one
                                // opening-balance invoice carries into the next.
                                lines = new JArray();
                                objLine = new JObject();
                                // The line is booked against the venue's PastelCreateItemID and
                                // guid rather than a GL mapping, because an opening balance has no
                                // product or expense behind it.
                                objLine["LineType"] = 1;
                                objLine["Description"] = "Opening Balance";
                                objLine["Quantity"] = 1;
                                objLine["TaxTypeId"] = 0;
                                objLine["TaxTypeCode"] = "NONE";
                                objLine["SelectionId"] = SdlCache.ActiveVenue.PastelCreateItemID;
                                objLine["SelectionGuid"] = SdlCache.ActiveVenue.PastelCreateItemGuid;
                                // The opening balance is posted with no tax, so inclusive,
                                // exclusive and total are all the same summed amount.
                                objLine["Total"] = DBI.SQLGetDecimal(DR, 12);
                                objLine["UnitPriceInclusive"] = objLine["Total"];
                                objLine["UnitPriceExclusive"] = objLine["Total"];
                                objLine["Exclusive"] = objLine["UnitPriceExclusive"];
                                objLine["Tax"] = 0;
                                objLine["TaxPercentageNonDivided"] = 0;
                                objLine["TaxPercentage"] = 0;
                                // These fixed values fill keys the main reader also sets. TaxID -1
                                // and Code "Undefined" stand where a real tax ID and GL code would
                                // be.
                                objLine["IsCharge"] = true;
                                objLine["Code"] = "Undefined";
                                objLine["pIsAccom"] = false;
                                objLine["TaxID"] = -1;
                                // Column 16 is the revenue ID from the subquery, column 15 its
                                // mapping ID and column 17 its GL account.
                                int pPosRevenueID = DBI.SQLGetId(DR, 16);
                                // Revenue-centre analysis is added only when the venue maps
                                // revenue centres and the invoice's first live transaction has a
                                // revenue ID.
                                if (pPosRevenueID > 0 && SdlCache.ActiveVenue.MapRevCentres) {
                                    objLine["AnalysisCategoryId1"] = DBI.SQLGetLongId(DR, 15).ToString();
                                    objLine["PosRevenueID"] = pPosRevenueID.ToString();
                                    objLine["RevCentre"] = DBI.SQLGetString(DR, 17);
                                }
                                lines.Add(objLine);
                                obj["Lines"] = lines;
                                // Opening-balance invoices are added first, so in pObjList they
                                // always come before the main-query invoices.
                                pObjList.Add(obj);
                            }
                        }
                    }
                    #endregion

                    #region Posting
                    //normal invoice lines
                    sql = "SELECT I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments,isnull((SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Pastel_InternalID IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))," +
                        "(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID = I.InvoiceID),I.ReservationID,(CASE WHEN (I.AccountID IS NOT NULL) THEN (SELECT " + SharedAccTable + ".Name FROM " + SharedAccTable + " WHERE " + SharedAccTable + ".AccountID = I.AccountID) ELSE " +
                        "(SELECT(ISNULL(" + SharedConTable + ".FirstName, '') + ' ' + ISNULL(" + SharedConTable + ".LastName, '')) FROM " + SharedConTable + " WHERE " + SharedConTable + ".ContactID = I.ContactID) END),I.ContactID,I.AccountID,I.Pastel_ExportID,(SELECT AccountNumber FROM " + SharedAccTable + " WHERE " + SharedAccTable + ".AccountID=I.AccountID),G.GLAccountDescription," + (pIsDetailedReport ? "T.Quantity" : "SUM(T.Quantity)") + ",T.TaxTypeID";
                    // ProdCheck starts empty and is appended to exactly once, in one of the two
                    // branches. Its text is the product part of the mapping lookup.
                    if (pIsDetailedReport) {
                        ProdCheck += " OR (SdlPastelMappings.ProductID=G.ProductID)";
                        // Detailed mode maps each line by its own product, expense type or levy;
                        // summary mode maps through any code sharing the same GL account.
                        sql += ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlPastelMappings.ExpenseTypeID=G.ExpenseTypeID)" + ProdCheck + " OR (SdlPastelMappings.LevyID=G.LevyID)) AND SdlPastelMappings.CloseID IS NULL";
                        sql += ")";
                    } else {
                        // Summary variant: a mapping matches when its product, expense type or
                        // levy belongs to any SdlGLCodes row that shares this row's GL account.
                        ProdCheck += " OR (SdlPastelMappings.ProductID IN (SELECT G2.ProductID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.ProductID IS NOT NULL AND G.GLAccount=G2.GLAccount))";
                        // For both variants only open mappings count, those with CloseID null, and
                        // the match becomes column 15, the line's SelectionId.
                        sql += ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE ((SdlPastelMappings.ExpenseTypeID IN (SELECT G2.ExpenseTypeID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.ExpenseTypeID IS NOT NULL AND G.GLAccount=G2.GLAccount))" + ProdCheck + " OR (SdlPastelMappings.LevyID IN (SELECT G2.LevyID FROM SdlGLCodes G2 WITH (NOLOCK) WHERE G2.LevyID IS NOT NULL AND G.GLAccount=G2.GLAccount))) AND SdlPastelMappings.CloseID IS NULL";
                        // With sub-category mapping, TOP 1 picks the mapping with the lowest
                        // category and sub-category.
                        if (SdlCache.ActiveVenue.MapBySubCategory) {
                            sql += " ORDER BY SdlPastelMappings.CategoryID,SdlPastelMappings.SubCategoryID";
                        }
                        sql += ")";
                    }
                    if (!pIsDetailedReport && SdlCache.ActiveVenue.PostSummary) {
                        // Post-summary mode derives unit prices from totals divided by summed
                        // quantity; a group whose quantities sum to zero would divide by zero in
                        // SQL.
                        sql += ",(sum(T.Amount)/sum(T.Quantity)),sum(T.Amount),((sum(T.Amount)-sum(Tax1))/sum(T.Quantity)),(sum(T.Amount)-sum(T.Tax1)),sum(T.Tax1)";
                    } else {
                        // Without post summary, the unit price comes straight from T.UnitPrice and
                        // the exclusive unit price is UnitPrice minus Tax1, so 115 with Tax1 15
                        // gives 100. The total is UnitPrice times Quantity, and the exclusive
                        // total subtracts Tax1 once in detailed mode or the summed Tax1 in summary
                        // mode.
                        sql += ",T.UnitPrice," + (pIsDetailedReport ? "(T.UnitPrice*T.Quantity)" : "sum(T.UnitPrice*T.Quantity)") + ",(T.UnitPrice-T.Tax1)," + (pIsDetailedReport ? "((T.UnitPrice*T.Quantity)-T.Tax1),T.Tax1" : "(sum(T.UnitPrice*T.Quantity)-sum(T.Tax1)),sum(T.Tax1)");
                    }
                    if (!pIsDetailedReport) {
                        // X.Amount is tax-inclusive, so tax is split out as Amount * rate / (100 +
                        // rate). Example: 115 at 15% gives tax 115 * 15 / 115 = 15 and exclusive
                        // 100.
                        sql += ",sum(X.Amount),(sum(X.Amount)-(sum(X.Amount)*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))),(sum(X.Amount)*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))";
                    } else {
                        sql += ",X.Amount,(X.Amount-(X.Amount*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))),(X.Amount*(cast(T.Tax1Perc as decimal(12,2))/(100+cast(T.Tax1Perc as decimal(12,2)))))";
                    }
                    // Column 24 is the raw tax percentage and column 25 the GL account, which
                    // becomes the line Code.
                    sql += ",T.Tax1Perc,G.GLAccount";
                    // Column 26 is true when the GL account's first product, first sub-category or
                    // first category ties to a product type whose ProductTypeType is not 1. The
                    // category is compared with ProductTypeID directly, and ISNULL turns a missing
                    // match into false. The value is read into pIsAccom.
                    sql += ",ISNULL(CASE WHEN ((ISNULL((SELECT TOP 1 SdlGLCodes.ProductID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) IN (SELECT SdlProducts.ProductID FROM SdlProducts WHERE SdlProducts.ProductTypeID NOT IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = 1" +
                            "))) OR (ISNULL((SELECT TOP 1 SdlGLCodes.SubCategoryID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) IN " +
                            "(SELECT SdlProducts.SubCategoryID FROM SdlProducts WHERE SdlProducts.ProductTypeID NOT IN (SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType = 1" +
                            "))) OR (ISNULL((SELECT TOP 1 SdlGLCodes.CategoryID FROM SdlGLCodes WHERE SdlGLCodes.GLAccount = G.GLAccount), -1) IN " +
                            "(SELECT SdlProductTypes.ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType <> 1" +
                            "))) " +
                            "THEN " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " ELSE " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " END, " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")";
                    // Columns 27 and 28 hold the transaction's tax ID and whether the link row is
                    // an allocation.
                    sql += ",T.Tax1_TaxID,X.IsAllocated";
                    if (pIsDetailedReport) {
                        // Detailed mode inserts thirteen transaction columns here, at 29 to 41, so
                        // every column after them sits at a higher ordinal in that mode.
                        sql += ",X.DateCreated,T.DateCreated,T.DateEffective,T.Comments,T.ProductID,(CASE WHEN (T.AccountID IS NOT NULL) THEN (SELECT " + SharedAccTable + ".Name FROM " + SharedAccTable + " WHERE " + SharedAccTable + ".AccountID = T.AccountID) ELSE (SELECT ISNULL(" + SharedConTable + ".FirstName, '') + ' ' + ISNULL(" + SharedConTable + ".LastName, '') FROM " + SharedConTable + " WHERE " + SharedConTable + ".ContactID = T.ContactID) END),T.ExpenseTypeID,T.PaymentTypeID,T.TransactionID,T.BankDate,T.LevyID,T.MainCategoryID,T.MainSubCategoryID";
                    }
                    // The line selection guid is the open mapping for this row's GL account.
                    sql += ",(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.GLAccount=G.GLAccount AND SdlPastelMappings.CloseID IS NULL)";
                    // TaxTypeCode comes from the InternalCode of the mapping for the transaction's
                    // tax ID.
                    sql += ",(SELECT TOP 1 SdlPastelMappings.InternalCode FROM SdlPastelMappings WHERE SdlPastelMappings.TaxID=T.Tax1_TaxID)";
                    // The customer guid uses the same fallback as the customer ID in column 4: the
                    // account mapping first, else the reservation and contact mapping.
                    sql += ",isnull((SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InternalGuid IS NOT NULL AND SdlPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.ReservationID = I.ReservationID and SdlPastelMappings.contactid = I.contactid))";
                    sql += ",T.ReturnedDate";
                    // These three subqueries give the revenue mapping ID, the revenue ID and its
                    // GL account, each keyed on the GetPosRevIDString expression for the row's
                    // transaction.
                    sql += ",(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.PosRevenueID IS NOT NULL AND SdlPastelMappings.PosRevenueID = " + GetPosRevIDString("T") + ")";
                    sql += ",(SELECT " + GetPosRevIDString("T") + ")";
                    sql += ",(SELECT TOP 1 G2.GLAccount FROM SdlGLCodes G2 WHERE G2.PosRevenueID = " + GetPosRevIDString("T") + ")";
                    // When opening-balance date edits are allowed, expense type 13 is kept only up
                    // to the close date of the invoice's export; otherwise it is always left out.
                    String ExcludeExpType = " AND T.ExpenseTypeID<>24" +
                        (AllowOpBalDateEdit ? " AND ((T.ExpenseTypeID<>13) OR ((T.ExpenseTypeID=13) AND (T.DateEffective<=(SELECT E.DateClosed FROM SdlAccountingExports E WITH (NOLOCK) WHERE E.AccountingExportID=I.Pastel_ExportID))))" : " AND T.ExpenseTypeID<>13") +
                        " AND T.ExpenseTypeID<>17 AND T.ExpenseTypeID<>18 AND T.ExpenseTypeID<>19 AND T.ExpenseTypeID<>6";
                    // The left join keeps transactions that have no GL code; their description and
                    // code come back null and are later sent as "Undefined". The WHERE takes
                    // invoices in the range beyond export 1. Product and levy rows always pass.
                    // Expense rows pass only for non-refund types that the exclusions above do not
                    // remove: unallocated ones always, allocated ones only when allocated in the
                    // invoice's own export. Cancelled transactions and cancelled links are left
                    // out.
                    sql += " FROM SdInvoices I INNER JOIN SxInvoiceTransaction X ON X.InvoiceID=I.InvoiceID INNER JOIN SdTransactions T " +
                        "ON T.TransactionID=X.TransactionID LEFT OUTER JOIN SdlGLCodes G ON (" +
                        "(T.ProductID IS NOT NULL AND T.ProductID=G.ProductID) OR (T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=G.ExpenseTypeID)) OR ((T.LevyID IS NOT NULL) AND (T.LevyID=G.LevyID))"
                        + " WHERE "
                    + getIDString("I", pStartExportID, pExportID) + exludeUploaded("InvoiceID", "I.InvoiceID") + (pAccountID > 0 ? " AND I.AccountID=" + pAccountID.ToString() : "")
                    + " AND I.Pastel_ExportID>1 AND ((T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL) OR ((T.ExpenseTypeID IS NOT NULL) AND T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")" + ExcludeExpType
                    + " AND X.IsAllocated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") OR ((T.ExpenseTypeID IS NOT NULL) AND T.ExpenseTypeID IN (SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WHERE SdlExpenseTypes.ShowRefund=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ")" + ExcludeExpType
                    + " AND X.IsAllocated = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND X.Pastel_ExportID = I.Pastel_ExportID)) AND T.Cancel_TransactionID IS NULL AND X.IsCancelled = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
                    #endregion
                    // Summary mode only. The GROUP BY must list every non-aggregated column in the
                    // select, so a column added to the select needs adding here as well.
                    if (!pIsDetailedReport) {
                        sql += " GROUP BY I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments,I.AccountID,I.ReservationID,I.ContactID,I.Pastel_ExportID,G.GLAccount,G.GLAccountDescription,T.Tax1_TaxID";
                        // Without post summary, rows with different unit prices or tax stay
                        // separate lines, because their unit values cannot be summed.
                        if (!SdlCache.ActiveVenue.PostSummary) {
                            sql += ",T.UnitPrice,T.Tax1";
                        }
                        // Grouping also on X.Amount and X.IsAllocated keeps allocated and
                        // unallocated rows apart, and keeps allocations of different amounts
                        // apart. For example, two unallocated sales with the same GL code, tax and
                        // price merge into one line whose quantity is their sum.
                        sql += ",T.Tax1Perc,T.TaxTypeID,X.Amount,X.IsAllocated,T.ReturnedDate,T.POSTerminalIDs,T.TerminalID";
                    }
                    // Only InvoiceID is ordered, so lines inside one invoice come in whatever
                    // order the database returns them.
                    sql += " ORDER BY I.InvoiceID";
                    // -1 means no invoice is open yet. The checks below treat only positive IDs as
                    // an open invoice.
                    int prevInvoiceID = -1;
                    DBI.CreateCommand(sql, null);
                    addIDParameters(DBI, pStartExportID, pExportID);
                    DBI.SetCommandTimeout(0);
                    using (DbDataReader DR = DBI.ExecuteReader()) {
                        while (DR.Read()) {
                            int curInvID = DBI.SQLGetId(DR, 0);
                            // Rows are ordered by InvoiceID, so a change of ID closes the previous
                            // invoice. This grouping depends on the ORDER BY below staying on
                            // InvoiceID first.
                            if (prevInvoiceID != curInvID) {
                                // prevInvoiceID starts at -1, so the first row opens an invoice
                                // without adding an empty object.
                                if (prevInvoiceID > 0) {
                                    obj["Lines"] = lines;
                                    pObjList.Add(obj);
                                }
                                prevInvoiceID = curInvID;
                                lines = new JArray();
                                obj = new JObject();
                                obj["InvoiceID"] = curInvID.ToString();
                                obj["DueDate"] = DBI.SQLGetDateTime(DR, 2);
                                obj["Date"] = obj["DueDate"];
                                obj["Reference"] = trimName(obj["InvoiceID"] + " / " + DBI.SQLGetString(DR, 3));
                                // As in the opening query, column 4 is the customer mapping ID and
                                // column 5 the invoice's own mapping.
                                long pPastel_InternalID = DBI.SQLGetLongId(DR, 4);
                                // The customer guid column moves with the select list: 44 in the
                                // detailed query, 31 in the summary one. Any column added before
                                // it must shift both indexes here and in the other ordinal reads
                                // below.
                                Guid pPastel_InternalGuid = DBI.SQLGetGuid(DR, pIsDetailedReport ? 44 : 31);
                                string pDebtor = DBI.SQLGetString(DR, 7);
                                // These are the same fallbacks as in the opening query, applied in
                                // the same order. A post-summary invoice with a contact falls back
                                // to the cash-sale customer only when the venue's control ID or
                                // guid is unset.
                                if (SdlCache.ActiveVenue.PostSummary && DBI.SQLGetId(DR, 8) > 0) {
                                    pPastel_InternalID = SdlCache.ActiveVenue.PastelGuestControlID;
                                    pPastel_InternalGuid = SdlCache.ActiveVenue.PastelDebtorControlGuid;
                                }

                                if (pPastel_InternalID <= 0) {
                                    pPastel_InternalID = SdlCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (SdlCache.GuidIsNullOrEmpty(pPastel_InternalGuid)) {
                                    pPastel_InternalGuid = SdlCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (String.IsNullOrEmpty(pDebtor)) {
                                    pDebtor = "Cash Sales";
                                }
                                obj["CustomerId"] = pPastel_InternalID;
                                obj["CustomerGuid"] = pPastel_InternalGuid;
                                long pInvoicePastel_InternalID = DBI.SQLGetLongId(DR, 5);
                                obj["ID"] = (pInvoicePastel_InternalID > 0 ? pInvoicePastel_InternalID : 0);
                                obj["ResID"] = DBI.SQLGetId(DR, 6).ToString();
                                obj["Debtor"] = pDebtor;
                                // ContactID is kept on main-query invoices only.
                                obj["ContactID"] = DBI.SQLGetId(DR, 8).ToString();
                                obj["AccID"] = DBI.SQLGetId(DR, 9).ToString();
                                obj["Pastel_ExportID"] = DBI.SQLGetId(DR, 10).ToString();
                                obj["AccountNumber"] = DBI.SQLGetString(DR, 11);
                                obj["Inclusive"] = true;
                                InvDetail invD = new InvDetail();
                                invD.InvoiceID = (int)obj["InvoiceID"];
                                invD.Pastel_ExportID = (int)obj["Pastel_ExportID"];
                                invoiceList.Add(invD);
                                obj["Lines"] = new JArray();
                            }
                            // Column 28 is X.IsAllocated; it is read with GetBoolean directly, so
                            // it must never come back as DBNull.
                            Boolean pIsAllocated = DR.GetBoolean(28);
                            objLine = new JObject();
                            objLine["LineType"] = 1;
                            // Column 12 is the GL account description. A null from the left join
                            // becomes "Undefined".
                            objLine["Description"] = DBI.SQLGetString(DR, 12);
                            if (String.IsNullOrEmpty(objLine["Description"].ToString())) {
                                objLine["Description"] = "Undefined";
                            }
                            // An allocated row stands for a single allocated amount, so its
                            // quantity is always 1 and its amounts come from the X.Amount columns,
                            // not the unit price.
                            if (pIsAllocated) {
                                objLine["Quantity"] = 1;
                            } else if (pIsDetailedReport) {
                                // The detailed quantity column is read as a 16-bit integer, so its
                                // SQL type must stay smallint.
                                objLine["Quantity"] = (!DR.IsDBNull(13) ? DR.GetInt16(13) : 0);
                            } else {
                                // Summary quantity is SUM(T.Quantity), read through SQLGetId.
                                objLine["Quantity"] = DBI.SQLGetId(DR, 13);
                            }
                            // The raw tax type from column 14 is passed to getTaxTypeID below
                            // together with the percentage.
                            int pTaxTypeID = DBI.SQLGetId(DR, 14);
                            // SelectionId is the GL mapping ID from column 15.
                            objLine["SelectionId"] = DBI.SQLGetLongId(DR, 15);
                            // Line selection guid is read from column 42 in detailed mode but 29
                            // in summary mode, while the customer guid uses 44 or 31; the detailed
                            // select puts 14 extra transaction columns ahead of these subqueries.
                            objLine["SelectionGuid"] = DBI.SQLGetGuid(DR, pIsDetailedReport ? 42 : 29);
                            // Allocated rows take columns 21 to 23, the X.Amount split; for
                            // example, 230 at 15% gives Total 230, Exclusive 200 and Tax 30. Other
                            // rows take columns 16 to 20, the transaction price columns, so unit
                            // price and total can differ when quantity is above 1.
                            if (pIsAllocated) {
                                objLine["UnitPriceInclusive"] = DBI.SQLGetDecimal(DR, 21);
                                objLine["Total"] = objLine["UnitPriceInclusive"];
                                objLine["UnitPriceExclusive"] = DBI.SQLGetDecimal(DR, 22);
                                objLine["Exclusive"] = objLine["UnitPriceExclusive"];
                                objLine["Tax"] = DBI.SQLGetDecimal(DR, 23);
                            } else {
                                objLine["UnitPriceInclusive"] = DBI.SQLGetDecimal(DR, 16);
                                objLine["Total"] = DBI.SQLGetDecimal(DR, 17);
                                objLine["UnitPriceExclusive"] = DBI.SQLGetDecimal(DR, 18);
                                objLine["Exclusive"] = DBI.SQLGetDecimal(DR, 19);
                                objLine["Tax"] = DBI.SQLGetDecimal(DR, 20);
                            }
                            // Column 24 is T.Tax1Perc. GetDouble needs it to come back as a
                            // floating-point type, and a null rate gives 0.
                            objLine["TaxPercentageNonDivided"] = Convert.ToDouble(DR.IsDBNull(24) ? 0d : DR.GetDouble(24));
                            // TaxPercentage holds the fraction, e.g. 15 becomes 0.15; the
                            // undivided figure is kept for getTaxTypeID.
                            objLine["TaxPercentage"] = Convert.ToDouble(objLine["TaxPercentageNonDivided"]) / 100;
                            objLine["TaxTypeId"] = getTaxTypeID(pTaxTypeID, Convert.ToDouble(objLine["TaxPercentageNonDivided"]));
                            objLine["TaxTypeCode"] = DBI.SQLGetString(DR, (pIsDetailedReport ? 43 : 30));
                            // Code is the GL account from column 25.
                            objLine["Code"] = DBI.SQLGetString(DR, 25);
                            objLine["IsCharge"] = true;
                            // Any nonzero flag from column 26 makes pIsAccom true.
                            objLine["pIsAccom"] = Convert.ToBoolean(DBI.SQLGetId(DR, 26));
                            objLine["TaxID"] = DBI.SQLGetId(DR, 27);
                            // An empty GL code is sent as "Undefined" so the line always carries a
                            // code.
                            if (String.IsNullOrEmpty(objLine["Code"].ToString())) {
                                objLine["Code"] = "Undefined";
                            }
                            if (pIsDetailedReport) {
                                // Detailed mode only: an allocated row takes its creation date
                                // from the link row (X.DateCreated, column 29), otherwise from the
                                // transaction (T.DateCreated, column 30).
                                objLine["Created"] = DBI.SQLGetDateTime(DR, (pIsAllocated ? 29 : 30));
                                objLine["Effective"] = DBI.SQLGetDateTime(DR, 31);
                                objLine["Comments"] = DBI.SQLGetString(DR, 32);
                                objLine["ProductID"] = DBI.SQLGetId(DR, 33);
                                objLine["AllocatedTo"] = DBI.SQLGetString(DR, 34);
                                objLine["ExpenseTypeID"] = DBI.SQLGetId(DR, 35).ToString();
                                objLine["PaymentTypeID"] = DBI.SQLGetId(DR, 36).ToString();
                                objLine["TransactionID"] = DBI.SQLGetId(DR, 37).ToString();
                                objLine["BankDate"] = DBI.SQLGetDateTime(DR, 38);
                                objLine["LevyID"] = DBI.SQLGetId(DR, 39).ToString();
                                objLine["CategoryID"] = DBI.SQLGetId(DR, 40).ToString();
                                objLine["SubCategoryID"] = DBI.SQLGetId(DR, 41).ToString();
                            }
                            // Returned date and the revenue-centre columns sit at 32 to 35 in
                            // summary mode and 45 to 48 in detailed mode, after the guid, tax code
                            // and customer guid subqueries.
                            objLine["ReturnedDate"] = DBI.SQLGetDateTime(DR, (!pIsDetailedReport ? 32 : 45));
                            int pPosRevenueID = DBI.SQLGetId(DR, (!pIsDetailedReport ? 34 : 47));
                            if (pPosRevenueID > 0 && SdlCache.ActiveVenue.MapRevCentres) {
                                objLine["AnalysisCategoryId1"] = DBI.SQLGetLongId(DR, (!pIsDetailedReport ? 33 : 46)).ToString();
                                objLine["PosRevenueID"] = pPosRevenueID.ToString();
                                objLine["RevCentre"] = DBI.SQLGetString(DR, (!pIsDetailedReport ? 35 : 48));
                            }
                            // Each row adds one line to the invoice that is currently open.
                            lines.Add(objLine);
                        }
                        // The last invoice is never closed by an ID change inside the loop, so it
                        // is added here; with no rows nothing is added.
                        if (prevInvoiceID > 0) {
                            obj["Lines"] = lines;
                            pObjList.Add(obj);
                        }
                    }
                } finally {
                    if (DBI != null){
                        // The handler is disposed before any posting, so both readers are finished
                        // before the first web call.
                        DBI.Dispose();
                    }
                }
                // Posting is skipped for pastelODBC; there the objects are only returned
                // to the caller.
                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != (int)Enums.AccountingSystems.pastelODBC) {
                    // Invoices are posted in list order, so opening-balance invoices go first.
                    foreach (JObject invoice in pObjList) {
                        // Invoices with no lines are never sent.
                        if (((JArray)invoice["Lines"]).Count <= 0) {
                            continue;
                        }
                        string response = "";
                        // The first failed save stops the run and returns the service response as
                        // the message; invoices already saved keep their links.
                        if (!getWebResponse("TaxInvoice/Save", fixSageQTYBug(invoice), ref response, pExportID, false)) {
                            pMessage = response;
                            return false;
                        }
                        // The reply is parsed as JSON and must carry an ID. A reply that is not
                        // JSON, or one without an ID, throws, and the outer catch turns that into
                        // false.
                        obj = JObject.Parse(response);
                        // initStruct supplies a fresh link record. Only the update field name, the
                        // mapping ID and the invoice ID are set before addLink stores it.
                        AddLinkStruct link = initStruct();
                        link.UpdateFieldName = "Pastel_InternalID";
                        // The returned ID is stored against the invoice as Pastel_InternalID, so
                        // later runs can exclude or update it.
                        link.Pastel_InternalID = (long)obj["ID"];
                        link.InvoiceID = (int)invoice["InvoiceID"];
                        if (!addLink(link)) {
                            pMessage = "Could not map object"; //object not mapped
                            return false;
                        }
                    }
                }
            } catch (Exception ex) {
                // Any exception is logged and reported only as false; pMessage stays empty in that
                // case.
                Utils.WriteLog(ex, Utils.LogType.Error);
                return false;
            }
            // Reached when both queries finished and posting was off, the system was pastelODBC,
            // or every invoice with lines was saved and linked.
            return true;
        }
        #endregion
    }
}
