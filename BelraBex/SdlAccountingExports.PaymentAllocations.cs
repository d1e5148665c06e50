/*
 * Builds payment-allocation records as JSON objects from the database for an accounting export
 * and, in one path, posts them to a remote service. PaymentAllocations reads invoice-payment links
 * within an export ID range. When posting is enabled, it sends each one to "Allocation/Save" and
 * records the returned ID through addLink. PaymentAllocationsNew runs only when the venue's
 * AccountingSystem is 2. It walks a caller-supplied list of deposits still to allocate and
 * queries, per deposit, the unallocated GL totals of earlier exports. It then caps what is
 * allocated by the deposit's remaining balance. Both methods return false after logging any
 * exception, and fill the caller's list through the ref parameter.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// Collects every payment row of SxInvoiceTransaction in the export range, where both the
        /// transaction and the invoice were already exported and the invoice has a mapping row.
        /// When pDoPost is set and AccountingSystem is not 2, it saves each row remotely. Returns
        /// false with "Could not map object" on the first link it cannot store, or with an empty
        /// message after any exception.
        /// </summary>
        public static bool PaymentAllocations(bool pDoPost, ref List<JObject> pObjList, int pStartExportID, int pExportID, out string pMessage, int pAccountID = -1)
        {
            pMessage = "";

            // Stored in the shared static field before any query, so other members reading mIsPost
            // during this call see this call's mode.
            mIsPost = pDoPost;

            JObject lTmpObj = new JObject();
            // The caller's list is always replaced, so rows from an earlier call never carry over,
            // even when this call fails.
            pObjList = new List<JObject>();

            string lSQL = "";
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // Columns by index: 0-2 link data, 3-5 mapped internal IDs by transaction, by
                    // invoice and by Link_TransactionID, 6-10 source transaction fields, 11 debtor
                    // name, 12 bank-account GUID, 13-15 mapped GUIDs by invoice, by
                    // Link_TransactionID and by transaction. The reader below depends on this
                    // exact order.
                    lSQL = @"SELECT TransactionID,InvoiceID,Amount
                                ,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SxInvoiceTransaction.TransactionID) 
                                ,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.invoiceid)
                                ,(SELECT TOP 1 SdlPastelMappings.Pastel_InternalID FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID)
                                ,(SELECT DateCreated FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)
                                ,(SELECT DateEffective FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)
                                ,(SELECT Comments FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)
                                ,(SELECT ReservationID FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)
                                ,(SELECT Quantity FROM SdTransactions WHERE SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID)
                                ,ISNULL((SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + @" WHERE " + SdlCache.GetSharedTableName("SdAccounts") + @".AccountID=(SELECT AccountID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID)),(SELECT (ISNULL(FirstName,'') + ' ' + ISNULL(LastName, '')) FROM " + SdlCache.GetSharedTableName("SdContacts") + @" WHERE " + SdlCache.GetSharedTableName("SdContacts") + @".ContactID=(SELECT ContactID FROM SdTransactions WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))) 
                                ,(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.PaymentTypeID IN (SELECT GC.PaymentTypeID FROM SdlGLCodes GC WITH (NOLOCK) WHERE GC.PaymentTypeID IS NOT NULL AND GC.GLAccount = (SELECT GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=(SELECT PaymentTypeID FROM SdTransactions (NOLOCK) WHERE SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID))) AND SdlPastelMappings.CloseID IS NULL)
                                ,(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.invoiceid)
                                ,(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Link_TransactionID=SxInvoiceTransaction.TransactionID)
                                ,(SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.TransactionID=SxInvoiceTransaction.TransactionID)
                            FROM SxInvoiceTransaction
                            WHERE " + getIDString(pStartExportID, pExportID) + @"
                                AND IsPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + @"
                                AND SxInvoiceTransaction.TransactionID IN (SELECT SdTransactions.TransactionID FROM SdTransactions WHERE SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.Pastel_ExportID>0)
                                AND SxInvoiceTransaction.InvoiceID IN (SELECT SdInvoices.InvoiceID FROM SdInvoices WHERE SdInvoices.Pastel_ExportID>0)
                                AND SxInvoiceTransaction.InvoiceID IN (SELECT SdlPastelMappings.InvoiceID FROM SdlPastelMappings WHERE SdlPastelMappings.InvoiceID=SxInvoiceTransaction.InvoiceID)";
                    // Appended after the WHERE clause, so the returned text must start with its
                    // own AND.
                    lSQL += exludeUploaded("Link_TransactionID", "SxInvoiceTransaction.TransactionID");

                    lDB.CreateCommand(lSQL);
                    // Parameters are added after CreateCommand because they attach to the command
                    // it just built.
                    addIDParameters(lDB, pStartExportID, pExportID);
                    // A timeout of zero removes the limit, so a large export range is not cut off
                    // mid-query.
                    lDB.SetCommandTimeout(0);
                    using (System.Data.Common.DbDataReader lDR = lDB.ExecuteReader())
                    {
                        while (lDR.Read())
                        {
                            lTmpObj = new JObject();
                            lTmpObj["TransactionID"] = lDB.SQLGetId(lDR, 0);
                            lTmpObj["InvoiceID"] = lDB.SQLGetId(lDR, 1);
                            // The stored payment amount is negated for the allocation, e.g.
                            // -150.00 becomes a Total of 150.00.
                            lTmpObj["Total"] = lDB.SQLGetDecimal(lDR, 2) * -1;
                            lTmpObj["SourceDocumentId"] = lDB.SQLGetLongId(lDR, 3);
                            lTmpObj["AllocatedToDocumentId"] = lDB.SQLGetLongId(lDR, 4);
                            lTmpObj["Discount"] = 0;
                            lTmpObj["DateCreated"] = lDB.SQLGetDateTime(lDR, 6);
                            lTmpObj["DateEffective"] = lDB.SQLGetDateTime(lDR, 7);
                            lTmpObj["Comments"] = lDB.SQLGetString(lDR, 8);
                            lTmpObj["ResID"] = lDB.SQLGetId(lDR, 9).ToString();
                            // Read straight from the reader with no null handling, so the column
                            // must hold a smallint; a NULL raises an exception, which the outer
                            // catch turns into a false return.
                            lTmpObj["Quantity"] = lDR.GetInt16(10);
                            lTmpObj["Debtor"] = lDB.SQLGetString(lDR, 11);
                            lTmpObj["BankAccountGuid"] = lDB.SQLGetGuid(lDR, 12);
                            lTmpObj["InvoiceGuid"] = lDB.SQLGetGuid(lDR, 13);
                            lTmpObj["InternalGuid"] = lDB.SQLGetGuid(lDR, 14);
                            lTmpObj["SourceDocumentGuid"] = lDB.SQLGetGuid(lDR, 15);
                            
                            long lTmpID = lDB.SQLGetLongId(lDR, 5);
                            // Column 5 holds the ID already mapped through Link_TransactionID; any
                            // value of zero or below is sent as 0, e.g. -1 becomes 0 and 42 stays
                            // 42.
                            lTmpObj["ID"] = lTmpID > 0 ? lTmpID : 0;

                            pObjList.Add(lTmpObj);
                        }
                    }
                }

                if (pDoPost && SdlCache.ActiveVenue.AccountingSystem != 2)
                {
                    // Posting starts only after the reader and connection are disposed, so no
                    // database handle stays open during the web calls.
                    foreach (JObject i in pObjList)
                    {
                        string lReturn = "";
                        // A false return skips that row with no message, and the loop goes on with
                        // the next allocation.
                        if (getWebResponse("Allocation/Save", i, ref lReturn, pExportID))
                        {
                            lTmpObj = JObject.Parse(lReturn);

                            AddLinkStruct lTmpStruct = initStruct();
                            lTmpStruct.UpdateFieldName = "Pastel_InternalID";
                            // The response must carry a numeric "ID"; if it is missing, the cast
                            // throws and the catch returns false, leaving links already added for
                            // earlier rows in place.
                            lTmpStruct.Pastel_InternalID = (long)lTmpObj["ID"];
                            // The link is keyed by this row's TransactionID, the same column
                            // exludeUploaded filters on, so a row linked here is left out by later
                            // runs.
                            lTmpStruct.Link_TransactionID = (int)i["TransactionID"];

                            if (!addLink(lTmpStruct))
                            {
                                pMessage = "Could not map object";
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Pastel);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one allocation object per unallocated GL total found for each pending deposit.
        /// It returns true at once, leaving pObjList untouched, when AccountingSystem is not 2 or
        /// no deposits are given.
        /// </summary>
        public static bool PaymentAllocationsNew(ref List<JObject> pObjList, List<JObject> pDepStillToAllocate, Enums.ReportAccountingType pReportAccountingType, int pExportID, out string pMessage, int pAccountID = -1)
        {
            pMessage = "";

            if (SdlCache.ActiveVenue.AccountingSystem != 2)
            {
                return true;
            }

            if (pDepStillToAllocate.IsNullOrEmpty())
            {
                return true;            //No Deps Still To allocate
            }

            JObject lTmpObj = new JObject();
            // Replaced only after the early returns, so those returns hand back the caller's list
            // as it was.
            pObjList = new List<JObject>();

            string lSQL = "";
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase lDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    string lExportTable = string.Empty;
                    string lExportDateField = string.Empty;
                    string lExportTransactionField = string.Empty;
                    string lExportPrimaryKeyField = string.Empty;

                    // Picks the export table and its date, transaction-link and key columns for
                    // the chosen report type. Any other value leaves all four names empty.
                    switch (pReportAccountingType)
                    {
                        case Enums.ReportAccountingType.MonthEnd:   
                            lExportTable = "SdlMonthEnds";
                            lExportDateField = "MonthEndDate";
                            lExportTransactionField = "MonthEndID";
                            lExportPrimaryKeyField = "MonthEndID";
                            break;
                        case Enums.ReportAccountingType.DayEnd:
                            lExportTable = "SdSalesRecon";
                            lExportDateField = "SalesReconDate";
                            lExportTransactionField = "SalesReconID";
                            lExportPrimaryKeyField = "SalesReconID";
                            break;
                        case Enums.ReportAccountingType.CloseAndPost:
                            lExportTable = "SdlAccountingExports";
                            lExportDateField = "DateClosed";
                            lExportTransactionField = "Pastel_ExportID";
                            lExportPrimaryKeyField = "AccountingExportID";
                            break;
                    }

                    //Loop through each unallocated deposit for all previous exports
                    foreach (JObject i in pDepStillToAllocate)
                    {
                        // An entry is skipped when ExportID is missing, later than pExportID, or
                        // has no DepStillToAllocate, or when that balance is negative. Zero is
                        // kept, so an export before pExportID with zero left stops at its first
                        // row below.
                        if (i["ExportID"] == null)
                        {
                            continue;
                        }

                        int lDepExportId = Convert.ToInt32(i["ExportID"]);
                        if (lDepExportId > pExportID)
                        {
                            continue;
                        }

                        if (i["DepStillToAllocate"] == null)
                        {
                            continue;
                        }

                        decimal lDepStillToAllocate = Convert.ToDecimal(i["DepStillToAllocate"]);
                        //Cannot be manual/payouts, so dont need to do sign check
                        if (lDepStillToAllocate < 0)
                        {
                            continue;
                        }

                        // A correlated sum that refers to the outer SdTransactions row and its
                        // export row E. It totals transactions of the same export that are dated
                        // after the export date and tied to a reservation or account. They must
                        // share the outer row's GL account and fall after the latest earlier
                        // export's date and on or before lDepExportId's date.
                        string lTotalUnAllocatedDeposits = "SELECT SUM(T2.Amount) " +
                            "FROM SdTransactions T2 WITH (NOLOCK) " +
                            "WHERE T2." + lExportTransactionField + "=E." + lExportPrimaryKeyField + " AND (T2.DateEffective > E." + lExportDateField + ") " +
                            "AND " + 
                                // Previous Export Date Check (if there are more than 1 exports in a day, transactions will not be caught for this account in the previous exports
                                "T2.DateEffective > (SELECT TOP 1(E2." + lExportDateField + ") FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "<" + lDepExportId + " ORDER BY E2." + lExportDateField + " DESC) AND T2.DateEffective <= (SELECT E2." + lExportDateField + " FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "=" + lDepExportId + ") " +
                            "AND " +
                                "((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)=(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID)) AND (T2.ReservationID IS NOT NULL OR T2.AccountID IS NOT NULL)";

                        // Like the sum above, but it covers transactions in any export before
                        // lDepExportId, each dated after its own export's date, within the same
                        // date window and GL account.
                        string lTotalUnAllocatedWithEffect = "SELECT SUM(T2.Amount) " +
                            "FROM SdTransactions T2 WITH (NOLOCK) " +
                            "WHERE T2." + lExportTransactionField + "<" + lDepExportId + " AND (T2.DateEffective > (SELECT E2." + lExportDateField + " FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "=T2." + lExportTransactionField + ")) " +
                            "AND " + 
                                // Previous Export Date Check (if there are more than 1 exports in a day, transactions will not be caught for this account in the previous exports
                                "T2.DateEffective > (SELECT TOP 1(E2." + lExportDateField + ") FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "<" + lDepExportId + " ORDER BY E2." + lExportDateField + " DESC) AND T2.DateEffective <= (SELECT E2." + lExportDateField + " FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "=" + lDepExportId + ") " +
                            "AND " +
                                "((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)=(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID)) AND (T2.ReservationID IS NOT NULL OR T2.AccountID IS NOT NULL)";



                        // Totals transactions of the same export dated on or before its date with
                        // the same GL account, with no reservation or account condition and no
                        // date window.
                        string lUnAllocatedDepOnly = "SELECT SUM(T2.Amount) " +
                            "FROM SdTransactions T2 WITH (NOLOCK) " +
                            "WHERE T2." + lExportTransactionField + "=E." + lExportPrimaryKeyField + " AND (T2.DateEffective <= E." + lExportDateField + ") " +
                            "AND ((SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=T2.PaymentTypeID)=(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID))";


                        //Sums for this export date and all previous exports combined
                        lSQL = "CREATE TABLE #TempPayAllocate(InvoiceGuid uniqueidentifier," +
                            "ExportID INT," +
                            "PayType NVARCHAR(50), " +
                            "GLAccount NVARCHAR(250), " +
                            "IsDeposit BIT, " +
                            "InternalGuid uniqueidentifier, " +
                            "Amount DECIMAL(18, 2), " +
                            "AllDepAmount DECIMAL(18, 2)); " +

                            "INSERT INTO #TempPayAllocate " +
                                "SELECT (" +
                                //XeroInvoiceGuid
                                    "SELECT TOP 1 SdlPastelMappings.InternalGuid FROM SdlPastelMappings WHERE SdlPastelMappings.Post_InvoiceID=SdTransactions." + lExportTransactionField +
                                ")," +
                                "SdTransactions." + lExportTransactionField + "," +
                                "(CASE WHEN (DateEffective > E." + lExportDateField + ") THEN (SELECT ' (Deposit)') ELSE CASE WHEN (SdTransactions.PaymentTypeID = " + (int)Enums.SdPaymentType.Payout + @" AND ((SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WITH (NOLOCK) WHERE IsCancelled = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + @" AND SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID) IS NULL)) THEN (SELECT ' (PayOut)') ELSE (SELECT '') END END)," +
                                "(SELECT GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID)," +
                                "(CASE WHEN (DateEffective > E." + lExportDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END)," +
                                "(SELECT M2.InternalGuid FROM SdlPastelMappings M2 WHERE M2.GLAccount=(SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID) AND M2.CloseID IS NOT NULL AND M2.CloseID = SdTransactions." + lExportTransactionField +
                                " AND M2.IsDeposit=" + 
                                "(CASE WHEN (DateEffective > E." + lExportDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END))," +
                                "(CASE WHEN (DateEffective > E." + lExportDateField + ") THEN (" + lTotalUnAllocatedDeposits + ") ELSE (" + lUnAllocatedDepOnly + ") END)," +
                                "(SELECT ISNULL((" + lTotalUnAllocatedWithEffect + "),-" + lDepStillToAllocate.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ") + " + lDepStillToAllocate.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ")" +
                            "FROM SdTransactions " +
                            "INNER JOIN " + lExportTable + " E ON E." + lExportPrimaryKeyField + "=SdTransactions." + lExportTransactionField + " " +
                            "WHERE SdTransactions." + lExportTransactionField + " > 0 AND SdTransactions." + lExportTransactionField + " < " + lDepExportId + " " +
                            "AND " +
                                "SdTransactions.PaymentTypeID IS NOT NULL AND " +
                                "((SELECT M1.IsAllocated FROM SdlPastelMappings M1 WHERE M1.GLAccount = (SELECT SdlGLCodes.GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID) AND M1.CloseID IS NOT NULL AND M1.CloseID = SdTransactions." + lExportTransactionField + " " +
                                "AND M1.IsDeposit=" +
                                "(CASE WHEN (DateEffective > E." + lExportDateField + ") THEN (SELECT 1) ELSE (SELECT 0) END)) = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") " +
                                "AND " +
                                    // Current export Date Check
                                    "DateEffective <= (SELECT E2." + lExportDateField + " FROM " + lExportTable + " E2 where E2." + lExportPrimaryKeyField + "=" + lDepExportId + ")";
                        //Do not want to include unallocated deps into the previous -ve exports
                        if (lDepExportId != pExportID)
                        {
                            // Only rows dated after their export's date are kept.
                            lSQL += " AND (DateEffective > E." + lExportDateField + ")";
                        }
                        // Each source transaction gives a copy of its group's totals, so the GROUP
                        // BY over every column leaves one row per distinct total. Zero amounts are
                        // dropped, and deposits come first in ExportID order. Column 2 reads like
                        // the GL account followed by " (Deposit) - 12" for export 12.
                        lSQL += "; SELECT InvoiceGuid,ExportID,ISNULL(GLAccount,'') + PayType + ' - ' + cast(ExportID as nvarchar(5)),IsDeposit,InternalGuid,Amount,AllDepAmount FROM #TempPayAllocate WHERE Amount <> 0.00 GROUP BY ExportID,PayType,IsDeposit,InvoiceGuid,GLAccount,InternalGuid,Amount,AllDepAmount ORDER BY IsDeposit DESC,ExportID; DROP TABLE #TempPayAllocate;";



                        lDB.CreateCommand(lSQL);
                        lDB.SetCommandTimeout(0);


                        // Reset for each deposit, so the first-row baseline below is taken once
                        // per deposit.
                        decimal lPrevAllocatedDepAmount = 0;
                        bool lFirstAllocatedDep = false;
                        using (System.Data.Common.DbDataReader lDR = lDB.ExecuteReader())
                        {
                            while (lDR.Read())
                            {
                                //Do not want to include unallocated deps into the previous -ve exports
                                if (lDepExportId < pExportID && lDepStillToAllocate <= 0)
                                {
                                    // For an earlier export, reading stops as soon as the balance
                                    // is used up, so later groups are not allocated to it.
                                    break;
                                }

                                // Column 5 negated, e.g. a stored -80.00 gives 80.00.
                                decimal lAmount = (-1 * lDB.SQLGetDecimal(lDR, 5));

                                //If the export is in the past no need to re allocate anything from the previous exports (won't be unallocated)
                                if (lDepExportId < pExportID)
                                {
                                    //This is the first allocated deposit for the day (or ignore if more than 1 allocated deposit)
                                    if (!lFirstAllocatedDep)
                                    {
                                        // Last non deposit amount that this deposit is previously allocated to
                                        lPrevAllocatedDepAmount = (-1 * lDB.SQLGetDecimal(lDR, 6));
                                        // The baseline is AllDepAmount of the first row, negated.
                                        lFirstAllocatedDep = true;
                                    }

                                    //Amounts prepended are allocated to the date of lPrevAllocatedDepAmount
                                    if (lAmount < lPrevAllocatedDepAmount)
                                    {
                                        // Amounts below the remaining baseline are absorbed and
                                        // emit nothing, e.g. a baseline of 100 and an amount of 30
                                        // leave 70 and skip the row.
                                        lPrevAllocatedDepAmount -= lAmount;
                                        continue;
                                    }

                                    //Can do dep,dep but if more allocated than in dep still left to allocate
                                    if (lAmount > lDepStillToAllocate)
                                    {
                                        // Capped at the balance, e.g. 50 left and 80 needed gives
                                        // 50 and leaves 0, so the next row breaks.
                                        lAmount = lDepStillToAllocate;
                                    }

                                    lDepStillToAllocate -= lAmount;
                                }

                                lTmpObj = new JObject();
                                lTmpObj["InvoiceGuid"] = Guid.Empty;
                                // InvoiceID carries the deposit's export ID and ExportID the
                                // export being built; InvoiceGuid is left empty.
                                lTmpObj["InvoiceID"] = lDepExportId;
                                lTmpObj["ExportID"] = pExportID;
                                lTmpObj["Post_InvoiceID"] = lDB.SQLGetId(lDR, 1);
                                lTmpObj["XeroReference"] = lDB.SQLGetString(lDR, 2);
                                // Total keeps the raw column value, while Amount holds the negated
                                // figure, capped for earlier exports.
                                lTmpObj["Total"] = lDB.SQLGetDecimal(lDR, 5);
                                lTmpObj["IsDeposit"] = lDB.SQLGetBoolean(lDR, 3);
                                lTmpObj["InternalGuid"] = lDB.SQLGetGuid(lDR, 4);
                                lTmpObj["Amount"] = lAmount;
                                lTmpObj["IsAllocated"] = false;
                                pObjList.Add(lTmpObj);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged under the Pastel log type and pMessage stays empty.
                // pObjList keeps any objects added before the failure.
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Pastel);
                return false;
            }

            return true;
        }

    }
}
