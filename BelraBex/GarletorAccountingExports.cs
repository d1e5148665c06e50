/*
 * Builds tax-invoice JSON objects from invoice data and, when posting is requested, sends each one
 * to the accounting web service and records the ID it returns. When pStartExportID is 1, a first
 * query turns each invoice whose Pastel_ExportID is 1 into a one-line opening-balance object. A
 * second SQL batch creates #TempInvoices and fills it from getTaxInvoicesSelectSTR. It then
 * resolves names, mappings, accommodation flags and tax codes with UPDATE passes, and reads the
 * rows back ordered by InvoiceID, folding consecutive rows into one object per invoice. Both paths
 * append to the same pObjList, and the posting loop runs only after all reading has finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelraBex;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    public partial class GarletorAccountingExports
    {
        /// <summary>
        /// Returns true on success, and false after a failed post, a failed mapping or any
        /// exception. pObjList is always replaced with a new list, so any list the caller passed in
        /// is not filled. pMessage gets text only on the two posting-failure paths. pAccountID
        /// above 0 adds an AccountID filter to the opening-balance SQL and is passed on to
        /// getTaxInvoicesSelectSTR for the main query.
        /// </summary>
        public static bool TaxInvoices(bool pDoPost, ref List<JObject> pObjList, bool pIsDetailedReport, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            // mIsPost is a static member assigned here, so the posting flag is shared with the
            // rest of the class, and the next call overwrites it.
            mIsPost = pDoPost;
            pMessage = "";
            // o, n and nArr are reused by both reading loops: o is the invoice being built, n the
            // line being built and nArr that invoice's lines. Each one is replaced with a new
            // instance before it is filled, so objects already added to pObjList are not changed.
            JObject n = new JObject();
            JObject o = new JObject();
            pObjList = new List<JObject>();
            JArray nArr = new JArray();
            string sqlString = "";
            List<InvDetail> l1 = new List<InvDetail>();
            // db1 and db2 are table names resolved through GarletorCache and spliced directly into
            // the SQL text below. They name the accounts and contacts tables used to look up
            // debtor names and account numbers.
            string db1 = GarletorCache.GetSharedTableName("SdAccounts");
            string db2 = GarletorCache.GetSharedTableName("SdContacts");
            bool t;
            try
            {
                // t is true only for Pastel when summary totals are not posted. It is passed to
                // each getTaxInvoicesSelectSTR call and has no other effect in this method.
                t = GarletorCache.ActiveVenue.AccountingSystem == (int)AccountingSystems.Pastel && !GarletorCache.ActiveVenue.PostSummaryTotals;
                using (DatabaseHandlers.DatabaseInterface.IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Opening-balance objects are built only when the export range starts at 1.
                    // The query itself further keeps only invoices whose Pastel_ExportID is 1.
                    if (pStartExportID == 1)
                    {
                        // rv is a correlated subquery that yields one POS revenue ID from a
                        // non-cancelled transaction linked to invoice I. It is inlined three times
                        // below: to find that revenue centre's mapped ID, to return the ID itself,
                        // and to find its GL account.
                        string rv = "(SELECT TOP 1 " + GetPosRevIDString("T") + " FROM SdTransactions T WITH (NOLOCK) WHERE T.TransactionID IN (SELECt X.TransactionID FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND X.InvoiceID=I.InvoiceID))";
                        // The reader uses column positions, so this order matters. 0 is InvoiceID,
                        // 2 IssueDate and 3 Comments. 4 is the debtor's mapped ID (account mapping
                        // first, else the reservation-and-contact mapping) and 5 the invoice's own
                        // mapped ID. 6 is ReservationID, 7 the debtor name (account name, else the
                        // contact's first and last name), 8 ContactID, 9 AccountID, 10
                        // Pastel_ExportID and 11 AccountNumber. 12 is the balance sum, 13 and 14
                        // the matching GUIDs, and 15 to 17 the revenue centre's mapped ID, its ID
                        // and its GL account.
                        sqlString = "SELECT I.InvoiceID,I.DateCreated,I.IssueDate,I.Comments,isnull((SELECT TOP 1 GarletorPastelMappings.Pastel_InternalID FROM GarletorPastelMappings WHERE GarletorPastelMappings.Pastel_InternalID IS NOT NULL AND GarletorPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 GarletorPastelMappings.Pastel_InternalID FROM GarletorPastelMappings WHERE GarletorPastelMappings.ReservationID = I.ReservationID and GarletorPastelMappings.contactid = I.contactid)),(SELECT TOP 1 GarletorPastelMappings.Pastel_InternalID FROM GarletorPastelMappings WHERE GarletorPastelMappings.InvoiceID = I.InvoiceID),I.ReservationID,(CASE WHEN (I.AccountID IS NOT NULL) THEN (SELECT " + db1 + ".Name FROM " + db1 + " WHERE " + db1 + ".AccountID = I.AccountID) ELSE (SELECT(ISNULL(" + db2 + ".FirstName, '') + ' ' + ISNULL(" + db2 + ".LastName, '')) FROM " + db2 + " WHERE " + db2 + ".ContactID = I.ContactID) END),I.ContactID,I.AccountID,I.Pastel_ExportID,(SELECT AccountNumber FROM " + db1 + " WHERE " + db1 + ".AccountID=I.AccountID),(SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.InvoiceID=I.InvoiceID AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " OR (SxInvoiceTransaction.IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " and SxInvoiceTransaction.DateCreated<=@Date AND SxInvoiceTransaction.TransactionID in (select TransactionID from SdTransactions where ((ExpenseTypeID is not null and DateEffective<=@Date) or (PaymentTypeID is not null and BankDate<=@Date)))))),isnull((SELECT TOP 1 GarletorPastelMappings.InternalGuid FROM GarletorPastelMappings WHERE GarletorPastelMappings.InternalGuid IS NOT NULL AND GarletorPastelMappings.AccountID = I.AccountID), (SELECT TOP 1 GarletorPastelMappings.InternalGuid FROM GarletorPastelMappings WHERE GarletorPastelMappings.ReservationID = I.ReservationID and GarletorPastelMappings.contactid = I.contactid)),(SELECT TOP 1 GarletorPastelMappings.InternalGuid FROM GarletorPastelMappings WHERE GarletorPastelMappings.InvoiceID = I.InvoiceID),(SELECT TOP 1 GarletorPastelMappings.Pastel_InternalID FROM GarletorPastelMappings WHERE GarletorPastelMappings.PosRevenueID IS NOT NULL AND GarletorPastelMappings.PosRevenueID = " + rv + ")," + rv + ",(SELECT TOP 1 G2.GLAccount FROM GarletorGLCodes G2 WHERE G2.PosRevenueID = " + rv + ") FROM SdInvoices I WHERE " + getIDString("I", pStartExportID, pExportID) + exludeUploaded("InvoiceID", "I.InvoiceID") + (pAccountID > 0 ? " AND I.AccountID=" + pAccountID.ToString() : "") + " AND I.Pastel_ExportID = 1";
                        db.CreateCommand(sqlString, null);
                        db.SetCommandTimeout(0);
                        // @Date is the Pastel closing date. Column 12 sums non-cancelled invoice
                        // transactions that are unallocated, plus allocated ones created on or
                        // before @Date whose transaction is an expense effective by @Date or a
                        // payment banked by @Date.
                        db.AddParameter("@Date", DbType.DateTime, GetClosedAccountingDate((int)AccountingSystems.Pastel, (int)GarletorAccountingExports.SharedExportType.accClosing), ParameterDirection.Input);
                        using (System.Data.Common.DbDataReader r = db.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                // DueDate and Date both take IssueDate from column 2, not
                                // DateCreated. Reference joins the invoice ID and the comments;
                                // for example, invoice 512 with comment "Room 4" gives "512 / Room
                                // 4" before trimName is applied.
                                int r0 = db.SQLGetId(r, 0); o = new JObject(); o["InvoiceID"] = r0.ToString(); o["DueDate"] = db.SQLGetDateTime(r, 2); o["Date"] = o["DueDate"]; o["Reference"] = trimName(o["InvoiceID"]?.ToString() + " / " + db.SQLGetString(r, 3)); long longiCust = db.SQLGetLongId(r, 4); Guid iCustGuid = db.SQLGetGuid(r, 13); string debtor = db.SQLGetString(r, 7);
                                // With PostSummary on, any invoice for a contact (ContactID above
                                // 0) is billed to the venue's guest control ID and debtor control
                                // GUID instead of its own mapped debtor. The fallbacks below run
                                // afterwards, so a control ID of 0 or less still ends up as the
                                // cash-sale customer.
                                if (GarletorCache.ActiveVenue.PostSummary && db.SQLGetId(r, 8) > 0)
                                {
                                    longiCust = GarletorCache.ActiveVenue.PastelGuestControlID;
                                    iCustGuid = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
                                }
                                // ID and GUID are checked separately, so one of them can fall back
                                // to its cash-sale value while the other keeps its mapped value.
                                if (longiCust <= 0)
                                {
                                    longiCust = GarletorCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (GarletorCache.GuidIsNullOrEmpty(iCustGuid))
                                {
                                    iCustGuid = GarletorCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (String.IsNullOrEmpty(debtor))
                                {
                                    debtor = "Cash Sales";
                                }
                                // ID holds the invoice's mapped ID from column 5, or 0 when there
                                // is none, so a mapped invoice carries its existing ID in the
                                // posted JSON. Pastel_ExportID is stored as a string here and cast
                                // back to int just below.
                                o["CustomerId"] = longiCust; o["CustomerGuid"] = iCustGuid; long invoiceID = db.SQLGetLongId(r, 5); o["ID"] = invoiceID > 0 ? invoiceID : 0; o["InternalGuid"] = db.SQLGetGuid(r, 14); o["ResID"] = db.SQLGetId(r, 6).ToString(); o["Debtor"] = debtor; o["AccID"] = db.SQLGetId(r, 9).ToString(); o["Pastel_ExportID"] = db.SQLGetId(r, 10).ToString(); o["AccountNumber"] = db.SQLGetString(r, 11);
                                o["Inclusive"] = true;
                                InvDetail g = new InvDetail() { InvoiceID = (int)o["InvoiceID"], Pastel_ExportID = (int)o["Pastel_ExportID"] };
                                l1.Add(g);
                                // Each opening-balance invoice gets exactly one line. That line
                                // carries the outstanding sum as a tax-free charge against the
                                // venue's create item, so the posting loop's empty-lines check
                                // never skips these objects.
                                o["Lines"] = new JArray(); nArr = new JArray();
                                n = new JObject();
                                n["LineType"] = 1;
                                n["Description"] = "Opening Balance";
                                n["Quantity"] = 1;
                                n["TaxTypeId"] = 0;
                                n["TaxTypeCode"] = "NONE";
                                n["SelectionId"] = GarletorCache.ActiveVenue.PastelCreateItemID;
                                n["SelectionGuid"] = GarletorCache.ActiveVenue.PastelCreateItemGuid;
                                // Because tax is 0, Total, both unit prices and Exclusive all hold
                                // the same column-12 sum. For example, a balance of 250.00 gives
                                // 250.00 in each of them with Quantity 1.
                                n["Total"] = db.SQLGetDecimal(r, 12); n["UnitPriceInclusive"] = n["Total"]; n["UnitPriceExclusive"] = n["Total"]; n["Exclusive"] = n["UnitPriceExclusive"];
                                n["Tax"] = 0; n["TaxPercentageNonDivided"] = 0; n["TaxPercentage"] = 0; n["IsCharge"] = true; n["Code"] = "Undefined";
                                n["pIsAccom"] = false;
                                n["TaxID"] = -1;

                                // Revenue-centre fields are added only when the venue maps revenue
                                // centres and a revenue ID was found. Otherwise the line has no
                                // AnalysisCategoryId1, PosRevenueID or RevCentre keys at all.
                                // RevCentre is filled from the GL account in column 17.
                                int r16 = db.SQLGetId(r, 16);
                                if (r16 > 0 && GarletorCache.ActiveVenue.MapRevCentres)
                                {
                                    n["AnalysisCategoryId1"] = db.SQLGetLongId(r, 15).ToString();
                                    n["PosRevenueID"] = r16.ToString();
                                    n["RevCentre"] = db.SQLGetString(r, 17);
                                }

                                // The opening-balance object is complete at this point and is
                                // added at once, unlike in the main loop, which waits for the next
                                // invoice before adding.
                                nArr.Add(n);
                                o["Lines"] = nArr;
                                pObjList.Add(o);
                            }
                        }
                    }

                    // The whole script is sent as one command: create, fill, update passes, final
                    // SELECT and DROP. #TempInvoices therefore exists only within that batch, and
                    // its column list must stay in step with the statements
                    // getTaxInvoicesSelectSTR builds.
                    sqlString =
                    "CREATE TABLE #TempInvoices (" +
                        "InvoiceID INT," +
                        "Invoice_DateCreated DATETIME," +
                        "IssueDate DATETIME," +
                        "Invoice_Comments NVARCHAR(250)," +
                        "Debtor_Pastel_InternalID BIGINT," +
                        "Invoice_Pastel_InternalID BIGINT," +
                        "ReservationID INT," +
                        "Debtor NVARCHAR(250)," +
                        "Invoice_ContactID INT," +
                        "Invoice_AccountID INT," +
                        "Pastel_ExportID INT," +
                        "AccountNumber NVARCHAR(250)," +
                        "GLAccountDescription NVARCHAR(250)," +
                        "Quantity INT," +
                        "TaxTypeID INT," +
                        "Pastel_InternalID BIGINT,UnitPrice DECIMAL(20,4), total DECIMAL(20,4), unitexclusive DECIMAL(20,4), totalexclusive DECIMAL(20,4), tax DECIMAL(20,4),Amount DECIMAL(20,4),AmountExcl DECIMAL(20,4)," +
                        "TaxAmount DECIMAL(20,4)," +
                        "Tax1Perc FLOAT," +
                        "GLAccount NVARCHAR(250)," +
                        "IsAccom BIT," +
                        "Tax1_TaxID INT," +
                        "IsAllocated BIT," +
                        "InternalGuid UNIQUEIDENTIFIER," +
                        "TaxInternalCode NVARCHAR(250)," +
                        "Debtor_InternalGuid UNIQUEIDENTIFIER" +
                        ",ReturnedDate DATETIME" +
                        ",PosRevenue_Pastel_InternalID BIGINT, PosRevenueID INT, PosRevenue_GLAccount INT";

                    // The detailed layout adds per-transaction columns. In the final SELECT they
                    // sit between IsAllocated and InternalGuid, which is why later reader indexes
                    // shift by 13 in detailed mode.
                    if (pIsDetailedReport)
                    {
                        sqlString +=
                        ",DateInvoiced DATETIME" +
                        ",DateCreated DATETIME" +
                        ",DateEffective DATETIME" +
                        ",Tran_Comments NVARCHAR(250)" +
                        ",ProductID INT" +
                        ",TransDebtor NVARCHAR(250)" +
                        ",Tran_AccountID INT" +
                        ",Tran_ContactID INT" +
                        ",ExpenseTypeID INT" +
                        ",PaymentTypeID INT" +
                        ",TransactionID INT" +
                        ",BankDate DATETIME" +
                        ",LevyID INT" +
                        ",MainCategoryID INT" +
                        ",MainSubCategoryID INT";
                    }

                    sqlString += ");";

                    // The four fragments differ only in the key that links a transaction to its
                    // GarletorGLCodes row (product, expense type, payment type or levy) and in
                    // which transactions they keep. Their text is appended right after the CREATE,
                    // and it is where #TempInvoices gets its rows.
                    sqlString += getTaxInvoicesSelectSTR(pIsDetailedReport, pStartExportID, pExportID, pAccountID, t, "(T.ProductID IS NOT NULL AND T.ProductID=G.ProductID)", "AND T.ProductID IS NOT NULL");
                    sqlString += getTaxInvoicesSelectSTR(pIsDetailedReport, pStartExportID, pExportID, pAccountID, t, "(T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID=G.ExpenseTypeID)", "AND T.ExpenseTypeID IS NOT NULL");
                    sqlString += getTaxInvoicesSelectSTR(pIsDetailedReport, pStartExportID, pExportID, pAccountID, t, "(T.PaymentTypeID IS NOT NULL AND T.PaymentTypeID=G.PaymentTypeID)", "AND T.PaymentTypeID IS NOT NULL");
                    sqlString += getTaxInvoicesSelectSTR(pIsDetailedReport, pStartExportID, pExportID, pAccountID, t, "(T.LevyID IS NOT NULL AND T.LevyID=G.LevyID)", "AND T.LevyID IS NOT NULL");

                    // Debtor names are filled from the account first. The contact pass below only
                    // picks rows whose Debtor is still NULL, so an account name takes precedence
                    // over a contact name.
                    sqlString += " UPDATE #TempInvoices SET Debtor=T.Debtor,AccountNumber=T.AccountNumber FROM (SELECT T.Invoice_AccountID,A.Name AS Debtor,A.AccountNumber FROM #TempInvoices T INNER JOIN " + db1 + " A WITH (NOLOCK) ON " +
                    doCollateString("A.AccountID", "T.Invoice_AccountID") + " WHERE T.Invoice_AccountID IS NOT NULL) T WHERE #TempInvoices.Invoice_AccountID=T.Invoice_AccountID;";
                    
                    sqlString += " UPDATE #TempInvoices SET Debtor=T.Debtor FROM (SELECT T.Invoice_ContactID,(ISNULL(C.FirstName, '') + ' ' + ISNULL(C.LastName, '')) AS Debtor FROM #TempInvoices T INNER JOIN " + db2 + " C WITH (NOLOCK) ON " +
                    doCollateString("C.ContactID", "T.Invoice_ContactID") + " WHERE T.Invoice_ContactID IS NOT NULL AND T.Debtor IS NULL) T WHERE #TempInvoices.Invoice_ContactID=T.Invoice_ContactID;";
                    
                    // TransDebtor is resolved per transaction in the same way, account before
                    // contact, keyed on TransactionID.
                    if (pIsDetailedReport)
                    {
                        sqlString += " UPDATE #TempInvoices SET TransDebtor=T.Name FROM (SELECT T.TransactionID,A.Name FROM #TempInvoices T INNER JOIN " + db1 + " A WITH (NOLOCK) ON " +
                        doCollateString("A.AccountID", "T.Tran_AccountID") + " WHERE T.Tran_AccountID IS NOT NULL) T WHERE #TempInvoices.TransactionID=T.TransactionID;";
                        sqlString += " UPDATE #TempInvoices SET TransDebtor=T.Debtor FROM (SELECT T.TransactionID,(ISNULL(C.FirstName, '') + ' ' + ISNULL(C.LastName, '')) AS Debtor FROM #TempInvoices T INNER JOIN " + db2 + " C WITH (NOLOCK) ON " +
                        doCollateString("C.ContactID", "T.Tran_ContactID") + " WHERE T.Tran_ContactID IS NOT NULL AND T.TransDebtor IS NULL) T WHERE #TempInvoices.TransactionID=T.TransactionID;";
                    }

                    // Debtor mappings follow the same order: the account mapping first, then the
                    // contact mapping only for rows where Debtor_Pastel_InternalID is still NULL.
                    sqlString += " UPDATE #TempInvoices SET Debtor_Pastel_InternalID=T.Pastel_InternalID,Debtor_InternalGuid=T.InternalGuid FROM (SELECT T.Invoice_AccountID,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorPastelMappings M WITH (NOLOCK) ON " +
                    doCollateString("M.AccountID", "T.Invoice_AccountID") + " WHERE T.Invoice_AccountID IS NOT NULL) T WHERE #TempInvoices.Invoice_AccountID=T.Invoice_AccountID;";

                    sqlString += " UPDATE #TempInvoices SET Debtor_Pastel_InternalID=T.Pastel_InternalID,Debtor_InternalGuid=T.InternalGuid FROM (SELECT T.Invoice_ContactID,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorPastelMappings M WITH (NOLOCK) ON " +
                    doCollateString("M.ContactID", "T.Invoice_ContactID") + " WHERE T.Invoice_ContactID IS NOT NULL AND Debtor_Pastel_InternalID IS NULL) T WHERE #TempInvoices.Invoice_ContactID=T.Invoice_ContactID;";
                    
                    // GROUP BY reduces duplicate mapping rows for one invoice to distinct
                    // InvoiceID and Pastel_InternalID pairs before the update.
                    sqlString += " UPDATE #TempInvoices SET Invoice_Pastel_InternalID=T.Pastel_InternalID FROM (SELECT T.InvoiceID,M.Pastel_InternalID FROM #TempInvoices T INNER JOIN GarletorPastelMappings M WITH (NOLOCK) ON " +
                    doCollateString("M.InvoiceID", "T.InvoiceID") + " WHERE T.InvoiceID IS NOT NULL GROUP BY T.InvoiceID,M.Pastel_InternalID) T WHERE #TempInvoices.InvoiceID=T.InvoiceID;";
                    
                    // Each of the four GL passes looks up mapped IDs through a different GL-code
                    // key: expense type, product, levy, then payment type. Each pass only picks
                    // rows whose Pastel_InternalID and InternalGuid are both still NULL, so a
                    // value set by an earlier pass is kept. Mappings with a CloseID are ignored.
                    sqlString += " UPDATE #TempInvoices SET Pastel_InternalID=T.Pastel_InternalID,InternalGuid=T.InternalGuid FROM (SELECT T.GLAccount,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                    doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.ExpenseTypeID IS NOT NULL FULL OUTER JOIN GarletorPastelMappings M WITH (NOLOCK) ON (" + doCollateString("M.ExpenseTypeID", "G.ExpenseTypeID")
                    + " AND M.CloseID IS NULL) WHERE T.GLAccount IS NOT NULL AND T.Pastel_InternalID IS NULL AND T.InternalGuid IS NULL GROUP BY T.GLAccount,M.Pastel_InternalID,M.InternalGuid) T WHERE #TempInvoices.GLAccount=T.GLAccount;";

                    sqlString += " UPDATE #TempInvoices SET Pastel_InternalID=T.Pastel_InternalID,InternalGuid=T.InternalGuid FROM (SELECT T.GLAccount,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                    doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.ProductID IS NOT NULL FULL OUTER JOIN GarletorPastelMappings M WITH (NOLOCK) ON (" + doCollateString("M.ProductID", "G.ProductID")
                    + " AND M.CloseID IS NULL) WHERE T.GLAccount IS NOT NULL AND T.Pastel_InternalID IS NULL AND T.InternalGuid IS NULL GROUP BY T.GLAccount,M.Pastel_InternalID,M.InternalGuid) T WHERE #TempInvoices.GLAccount=T.GLAccount;";

                    sqlString += " UPDATE #TempInvoices SET Pastel_InternalID=T.Pastel_InternalID,InternalGuid=T.InternalGuid FROM (SELECT T.GLAccount,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                    doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.LevyID IS NOT NULL FULL OUTER JOIN GarletorPastelMappings M WITH (NOLOCK) ON (" + doCollateString("M.LevyID", "G.LevyID")
                    + " AND M.CloseID IS NULL) WHERE T.GLAccount IS NOT NULL AND T.Pastel_InternalID IS NULL AND T.InternalGuid IS NULL GROUP BY T.GLAccount,M.Pastel_InternalID,M.InternalGuid) T WHERE #TempInvoices.GLAccount=T.GLAccount;";

                    sqlString += " UPDATE #TempInvoices SET Pastel_InternalID=T.Pastel_InternalID,InternalGuid=T.InternalGuid FROM (SELECT T.GLAccount,M.Pastel_InternalID,M.InternalGuid FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                    doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.PaymentTypeID IS NOT NULL FULL OUTER JOIN GarletorPastelMappings M WITH (NOLOCK) ON (" + doCollateString("M.PaymentTypeID", "G.PaymentTypeID")
                    + " AND M.CloseID IS NULL) WHERE T.GLAccount IS NOT NULL AND T.Pastel_InternalID IS NULL AND T.InternalGuid IS NULL GROUP BY T.GLAccount,M.Pastel_InternalID,M.InternalGuid) T WHERE #TempInvoices.GLAccount=T.GLAccount;";

                    // IsAccom marks lines whose product type is anything other than Inventory. In
                    // detailed mode each row carries its own ProductID, so the flag is set per
                    // transaction.
                    if (pIsDetailedReport)
                    {
                        sqlString += " UPDATE #TempInvoices SET IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " FROM (SELECT T.TransactionID FROM #TempInvoices T INNER JOIN GarletorProducts P WITH (NOLOCK) ON " +
                        doCollateString("P.ProductID", "T.ProductID") + " INNER JOIN GarletorProductTypes ProdType WITH (NOLOCK) ON " +
                        doCollateString("ProdType.ProductTypeID", "P.ProductTypeID") + " WHERE T.ProductID IS NOT NULL AND ProdType.ProductTypeType<>" + (int)ProductTypeTypes.Inventory + ") T WHERE #TempInvoices.TransactionID=T.TransactionID;";
                    }
                    else
                    {
                        // Without transaction detail, the flag is set per GL account in three
                        // passes, each acting only on rows still marked false. The first pass goes
                        // through the GL code's own product, the second through other products in
                        // its subcategory. The third goes through products that differ in both
                        // product and subcategory, where the GL code has a category.
                        sqlString += " UPDATE #TempInvoices SET IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " FROM (SELECT T.GLAccount FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                        doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.ProductID IS NOT NULL FULL OUTER JOIN GarletorProducts P ON (" +
                        doCollateString("P.ProductID", "G.ProductID") + ") INNER JOIN GarletorProductTypes ProdType WITH (NOLOCK) ON " +
                        doCollateString("ProdType.ProductTypeID", "P.ProductTypeID") +
                        " WHERE T.IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                        " AND T.GLAccount IS NOT NULL AND ProdType.ProductTypeType<>" + (int)ProductTypeTypes.Inventory + ") T" +
                        " WHERE #TempInvoices.GLAccount=T.GLAccount;";

                        sqlString += " UPDATE #TempInvoices SET IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " FROM (SELECT T.GLAccount FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                        doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.ProductID IS NOT NULL FULL OUTER JOIN GarletorProducts P ON (P.ProductID<>G.ProductID) AND (" +
                        doCollateString("P.SubCategoryID", "G.SubCategoryID") + ") INNER JOIN GarletorProductTypes ProdType WITH (NOLOCK) ON " +
                        doCollateString("ProdType.ProductTypeID", "P.ProductTypeID") +
                        " WHERE T.IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                        " AND T.GLAccount IS NOT NULL AND ProdType.ProductTypeType<>" + (int)ProductTypeTypes.Inventory + ") T" +
                        " WHERE #TempInvoices.IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                        " AND #TempInvoices.GLAccount=T.GLAccount;";

                        sqlString += " UPDATE #TempInvoices SET IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " FROM (SELECT T.GLAccount FROM #TempInvoices T INNER JOIN GarletorGLCodes G WITH (NOLOCK) ON " +
                        doCollateString("G.GLAccount", "T.GLAccount", true, true) + " AND G.ProductID IS NOT NULL FULL OUTER JOIN GarletorProducts P ON (P.ProductID<>G.ProductID) AND (P.SubCategoryID<>G.SubCategoryID) AND (G.CategoryID IS NOT NULL) INNER JOIN GarletorProductTypes ProdType WITH (NOLOCK) ON " +
                        doCollateString("ProdType.ProductTypeID", "P.ProductTypeID") +
                        " WHERE T.IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) +
                        " AND T.GLAccount IS NOT NULL AND ProdType.ProductTypeType<>" + (int)ProductTypeTypes.Inventory + ") T" +
                        " WHERE #TempInvoices.IsAccom=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND #TempInvoices.GLAccount=T.GLAccount;";
                    }

                    // TaxInternalCode comes from the mapping row for the line's Tax1_TaxID and is
                    // later sent as the line's TaxTypeCode.
                    sqlString += " UPDATE #TempInvoices SET TaxInternalCode=T.InternalCode FROM (SELECT T.Tax1_TaxID,M.InternalCode FROM #TempInvoices T INNER JOIN GarletorPastelMappings M WITH (NOLOCK) ON " +
                        doCollateString("M.TaxID", "T.Tax1_TaxID") +
                        " WHERE T.Tax1_TaxID IS NOT NULL) T WHERE #TempInvoices.Tax1_TaxID=T.Tax1_TaxID;";
                    
                    // The reader positions below depend on this exact order. Positions 0 to 28 are
                    // the same in both modes, and 28 is IsAllocated.
                    sqlString +=
                        " SELECT InvoiceID,Invoice_DateCreated,IssueDate,Invoice_Comments,Debtor_Pastel_InternalID,Invoice_Pastel_InternalID,ReservationID,Debtor,Invoice_ContactID,Invoice_AccountID,Pastel_ExportID,AccountNumber,GLAccountDescription,Quantity,TaxTypeID,Pastel_InternalID,UnitPrice, total, unitexclusive, totalexclusive, tax,Amount,AmountExcl,TaxAmount,Tax1Perc,GLAccount,IsAccom,Tax1_TaxID,IsAllocated";

                    // These 13 detailed columns take positions 29 to 41. This moves InternalGuid
                    // from 29 to 42, TaxInternalCode from 30 to 43, Debtor_InternalGuid from 31 to
                    // 44, ReturnedDate from 32 to 45, and the three revenue-centre columns from 33
                    // to 35 up to 46 to 48.
                    if (pIsDetailedReport)
                    {
                        sqlString += ",DateInvoiced,DateCreated,DateEffective,Tran_Comments,ProductID,TransDebtor,ExpenseTypeID,PaymentTypeID,TransactionID,BankDate,LevyID,MainCategoryID,MainSubCategoryID";
                    }

                    sqlString += ",InternalGuid,TaxInternalCode,Debtor_InternalGuid,ReturnedDate,PosRevenue_Pastel_InternalID,PosRevenueID,PosRevenue_GLAccount";

                    // Sorting by InvoiceID is what lets the reader group rows. All lines of one
                    // invoice arrive together, and a change of ID marks the end of the previous
                    // invoice.
                    sqlString += " FROM #TempInvoices ORDER BY InvoiceID; DROP TABLE #TempInvoices;";

                    // lastID starts at -1 so that the first row starts a new invoice without
                    // adding anything. This also keeps the last opening-balance object, already in
                    // pObjList, from being added a second time.
                    int lastID = -1;
                    db.CreateCommand(sqlString, null);
                    db.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader r1 = db.ExecuteReader())
                    {
                        while (r1.Read())
                        {
                            int r0 = db.SQLGetId(r1, 0);
                            // Example with rows for invoices 7, 7 and 9: row one builds invoice 7,
                            // row two only adds a line, and row three adds 7 with its two lines to
                            // pObjList and starts 9. The check after the loop then adds 9.
                            if (lastID != r0)
                            {
                                if (lastID > 0)
                                {
                                    o["Lines"] = nArr;
                                    pObjList.Add(o);
                                }
                                lastID = r0;
                                nArr = new JArray();
                                o = new JObject();
                                // The debtor GUID is read from column 31, or from 44 in detailed
                                // mode, because the detailed columns sit before it.
                                o["InvoiceID"] = r0.ToString(); o["DueDate"] = db.SQLGetDateTime(r1, 2); o["Date"] = o["DueDate"]; o["Reference"] = trimName(o["InvoiceID"]?.ToString() + " / " + db.SQLGetString(r1, 3)); long longiCust = db.SQLGetLongId(r1, 4); Guid iCustGuid = db.SQLGetGuid(r1, pIsDetailedReport ? 44 : 31); string debtor = db.SQLGetString(r1, 7);
                                // The customer fallback matches the opening-balance records.
                                // Contact invoices under PostSummary go to the control customer,
                                // then the cash-sale ID, GUID and "Cash Sales" name fill whatever
                                // is still missing.
                                if (GarletorCache.ActiveVenue.PostSummary && db.SQLGetId(r1, 8) > 0)
                                {
                                    longiCust = GarletorCache.ActiveVenue.PastelGuestControlID;
                                    iCustGuid = GarletorCache.ActiveVenue.PastelDebtorControlGuid;
                                }
                                if (longiCust <= 0)
                                {
                                    longiCust = GarletorCache.ActiveVenue.PastelCashSaleID;
                                }
                                if (GarletorCache.GuidIsNullOrEmpty(iCustGuid))
                                {
                                    iCustGuid = GarletorCache.ActiveVenue.PastelCashSaleGuid;
                                }
                                if (String.IsNullOrEmpty(debtor))
                                {
                                    debtor = "Cash Sales";
                                }
                                // Unlike the opening-balance record, this one also carries
                                // ContactID and no InternalGuid.
                                o["CustomerId"] = longiCust; o["CustomerGuid"] = iCustGuid; long invoiceID = db.SQLGetLongId(r1, 5); o["ID"] = invoiceID > 0 ? invoiceID : 0; o["ResID"] = db.SQLGetId(r1, 6).ToString(); o["Debtor"] = debtor; o["ContactID"] = db.SQLGetId(r1, 8).ToString(); o["AccID"] = db.SQLGetId(r1, 9).ToString(); o["Pastel_ExportID"] = db.SQLGetId(r1, 10).ToString(); o["AccountNumber"] = db.SQLGetString(r1, 11);
                                o["Inclusive"] = true;
                                InvDetail g = new InvDetail() { InvoiceID = (int)o["InvoiceID"], Pastel_ExportID = (int)o["Pastel_ExportID"] };
                                l1.Add(g);
                                // This empty array is a placeholder. The lines collected in nArr
                                // replace it when the invoice is added.
                                o["Lines"] = new JArray();
                            }

                            // Column 28 is IsAllocated. When it is true, the line is posted as a
                            // single unit priced from Amount, AmountExcl and TaxAmount (columns 21
                            // to 23). Otherwise quantity comes from column 13 and unit and total
                            // prices from columns 16 to 20.
                            bool isPrePost = r1.GetBoolean(28);
                            n = new JObject();
                            n["LineType"] = 1;
                            n["Description"] = db.SQLGetString(r1, 12);
                            // Descriptions come from GLAccountDescription. Empty ones become
                            // "Undefined", and so do empty codes below.
                            if (String.IsNullOrEmpty(n["Description"].ToString()))
                            {
                                n["Description"] = "Undefined";
                            }
                            if (isPrePost)
                            {
                                n["Quantity"] = 1;
                            }
                            else
                            {
                                n["Quantity"] = db.SQLGetId(r1, 13);
                            }
                            int taxTypeId = db.SQLGetId(r1, 14);
                            // SelectionId and SelectionGuid are the GL mapping found by the update
                            // passes. The GUID is at column 29, or 42 in detailed mode.
                            n["SelectionId"] = db.SQLGetLongId(r1, 15);
                            n["SelectionGuid"] = db.SQLGetGuid(r1, pIsDetailedReport ? 42 : 29);
                            if (isPrePost)
                            {
                                // Here Total mirrors the inclusive unit price. For example, an
                                // allocated line of 115.00 inclusive, 100.00 exclusive and 15.00
                                // tax posts Quantity 1, Total 115.00, Exclusive 100.00 and Tax
                                // 15.00.
                                n["UnitPriceInclusive"] = db.SQLGetDecimal(r1, 21);
                                n["Total"] = n["UnitPriceInclusive"];
                                n["UnitPriceExclusive"] = db.SQLGetDecimal(r1, 22);
                                n["Exclusive"] = n["UnitPriceExclusive"];
                                n["Tax"] = db.SQLGetDecimal(r1, 23);
                            }
                            else
                            {
                                n["UnitPriceInclusive"] = db.SQLGetDecimal(r1, 16);
                                n["Total"] = db.SQLGetDecimal(r1, 17);
                                n["UnitPriceExclusive"] = db.SQLGetDecimal(r1, 18);
                                n["Exclusive"] = db.SQLGetDecimal(r1, 19);
                                n["Tax"] = db.SQLGetDecimal(r1, 20);
                            }
                            // A NULL Tax1Perc counts as 0. The stored percentage is kept as it is
                            // and divided by 100 for TaxPercentage, so 15 gives 0.15. getTaxTypeID
                            // then chooses the type from the stored type ID and the undivided
                            // rate.
                            n["TaxPercentageNonDivided"] = Convert.ToDouble(r1.IsDBNull(24)?0:r1.GetDouble(24));
                            n["TaxPercentage"] = (Convert.ToDouble(n["TaxPercentageNonDivided"]) / 100);
                            n["TaxTypeId"] = getTaxTypeID(taxTypeId, Convert.ToDouble(n["TaxPercentageNonDivided"]));
                            n["TaxTypeCode"] = db.SQLGetString(r1, pIsDetailedReport ? 43 : 30);
                            n["Code"] = db.SQLGetString(r1, 25);
                            n["IsCharge"] = true;
                            // pIsAccom is the IsAccom flag set by the update passes, and TaxID is
                            // Tax1_TaxID.
                            n["pIsAccom"] = db.SQLGetBoolean(r1, 26);
                            n["TaxID"] = db.SQLGetId(r1, 27);
                            if (String.IsNullOrEmpty(n["Code"].ToString()))
                            {
                                n["Code"] = "Undefined";
                            }

                            // Created is DateInvoiced (column 29) for allocated lines and
                            // DateCreated (column 30) otherwise. The other detail fields are
                            // copied from columns 31 to 41, with AllocatedTo holding TransDebtor.
                            if (pIsDetailedReport)
                            {
                                if (isPrePost)
                                {
                                    n["Created"] = db.SQLGetDateTime(r1, 29);
                                }
                                else
                                {
                                    n["Created"] = db.SQLGetDateTime(r1, 30);
                                }
                                n["Effective"] = db.SQLGetDateTime(r1, 31); n["Comments"] = db.SQLGetString(r1, 32); n["ProductID"] = db.SQLGetId(r1, 33); n["AllocatedTo"] = db.SQLGetString(r1, 34); n["ExpenseTypeID"] = db.SQLGetId(r1, 35).ToString(); n["PaymentTypeID"] = db.SQLGetId(r1, 36).ToString(); n["TransactionID"] = db.SQLGetId(r1, 37).ToString(); n["BankDate"] = db.SQLGetDateTime(r1, 38); n["LevyID"] = db.SQLGetId(r1, 39).ToString(); n["CategoryID"] = db.SQLGetId(r1, 40).ToString(); n["SubCategoryID"] = db.SQLGetId(r1, 41).ToString();
                            }

                            // ReturnedDate is read in both modes, from column 32 or 45.
                            n["ReturnedDate"] = db.SQLGetDateTime(r1, pIsDetailedReport ? 45 : 32);

                            // Revenue-centre fields follow the same rule as on opening-balance
                            // lines. Here PosRevenueID is at 34 or 47, its mapped ID at 33 or 46,
                            // and the GL account used as RevCentre at 35 or 48.
                            int r17 = db.SQLGetId(r1, pIsDetailedReport ? 47 : 34);
                            if (r17 > 0 && GarletorCache.ActiveVenue.MapRevCentres)
                            {
                                n["AnalysisCategoryId1"] = db.SQLGetLongId(r1, pIsDetailedReport ? 46 : 33).ToString();
                                n["PosRevenueID"] = r17.ToString();
                                n["RevCentre"] = db.SQLGetString(r1, pIsDetailedReport ? 48 : 35);
                            }

                            nArr.Add(n);
                        }

                        // No later row exists to trigger adding the final invoice, so it is added
                        // here. If the query returned no rows, lastID stays -1 and nothing is
                        // added.
                        if (lastID > 0)
                        {
                            o["Lines"] = nArr;
                            pObjList.Add(o);
                        }
                    }
                }

                // Posting happens only after both queries have finished and is skipped for Sage.
                // Objects without lines are not sent.
                if (pDoPost && GarletorCache.ActiveVenue.AccountingSystem != (int)AccountingSystems.Sage)
                {
                    foreach (JObject obj in pObjList)
                    {
                        if (((JArray)obj["Lines"]).Count > 0)
                        {
                            string msg = "";

                            // The first failure stops the loop and returns its message. Invoices
                            // posted and mapped earlier in the list stay posted.
                            if (!getWebResponse("TaxInvoice/Save", fixSageQTYBug(obj), ref msg, pExportID, false))
                            {
                                pMessage = msg;
                                return false;
                            }

                            // The response text is parsed as JSON, and its ID is recorded against
                            // the invoice through addLink in the Pastel_InternalID field. A failed
                            // link also stops the loop.
                            o = JObject.Parse(msg);
                            AddLinkStruct addLink = initStruct();
                            addLink.UpdateFieldName = "Pastel_InternalID";
                            addLink.Pastel_InternalID = (long)o["ID"];
                            addLink.InvoiceID = (int)obj["InvoiceID"];
                            if (!GarletorAccountingExports.addLink(addLink))
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Any exception, whether from SQL, a cast or a response parse, is logged and
                // turned into false with pMessage still empty. pObjList keeps whatever was added
                // before the failure.
                SBase.Utils.WriteLog(e1, SBase.Utils.LogType.Data);
                return false;
            }
            return true;
        }
    }
}
