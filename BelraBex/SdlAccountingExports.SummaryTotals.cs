/*
 * Builds the summary ledger lines for an accounting export from its transaction list. An export is
 * either close-and-post or a reconciliation identified by pReconID, and the two kinds differ in
 * which rows each section takes and in the signs posted. DoSummaryTotals first collects the
 * distinct tax pairs and then walks the whole list once per section. A grouped section calls a
 * balance helper that rescans the list to sum every matching row for a GL code and tax pair.
 * isSales and isExpense decide which grouped section owns a row, and the exclusions they share
 * keep a row from being summed twice.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;
using static BelraBex.Enums;
using Newtonsoft.Json;
using SBase;
using BelraBex.Properties;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
     
        /// <summary>
        /// Builds the summary ledger lines for one export, section by section in a fixed order:
        /// sales, levies, returns, expenses, credit notes, discounts, deposits, payments, payments
        /// made, then the close-and-post catch-all. Most sections post one line per GL code and tax
        /// pair. Any exception is logged and whatever lines were already built are returned, so a
        /// caller can get a partial list rather than an error.
        /// </summary>
        public static List<AccountingLineItem> DoSummaryTotals(AccountingExportStruct pReportData, ReportAccountingType pAccountingType, int pReconID)
        {
            // Every section appends here in turn, so lines come out grouped by section. Within a
            // section they follow the position of each GL code's first row, and then the tax
            // bucket.
            List<AccountingLineItem> pAccData = new List<AccountingLineItem>();

            // One try covers all sections, so an exception stops every section after the one that
            // threw. A null pReportData, or a null GLCode on a row that reaches EndsWith, throws
            // inside this block and is caught below.
            try
            {
                //Loop Through to get Different Taxes
                List<KeyValuePair<int, double>> lstTaxes = new List<KeyValuePair<int, double>>();

                List<int> lstInvoices = new List<int>();

                // With no transactions every section below is skipped as well, so the result is an
                // empty list.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // A pair is new unless both TaxID and rate match exactly, so one TaxID
                        // used at 15 and at 14 gives two buckets. Buckets keep first-seen order,
                        // which becomes the order of a GL code's lines within each section.
                        if (!lstTaxes.Any(K => K.Key == pReportData.Transactions[i].TaxID &&
                            K.Value == pReportData.Transactions[i].TaxPercentage))
                        {
                            lstTaxes.Add(new KeyValuePair<int, double>(
                                pReportData.Transactions[i].TaxID, pReportData.Transactions[i].TaxPercentage));
                        }

                        if (pAccountingType == ReportAccountingType.CloseAndPost &&
                            pReportData.Transactions[i].InvoiceID > 0 &&
                            !lstInvoices.Contains(pReportData.Transactions[i].InvoiceID))
                        {
                            lstInvoices.Add(pReportData.Transactions[i].InvoiceID);
                        }
                    }
                }

                // Guarantees at least one bucket when there are no transactions or none carry tax
                // data, so the per-tax loops below still run. Only transactions with TaxID 0 and a
                // 0% rate can match this fallback pair.
                if (lstTaxes.Count <= 0)
                {
                    lstTaxes.Add(new KeyValuePair<int, double>(0, 0D));
                }

                //Get Sales First
                List<string> lstSalesDone = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    // This loop only chooses which GL codes get lines. The amounts come from
                    // getSalesBalances, which rescans the full list, so the work grows with rows
                    // times distinct codes times tax pairs.
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // A blank returned date means the sale was not returned. Returned sales
                        // are posted separately under Returns, so a GL code can appear once in
                        // each of the two sections.
                        if (isSales(pReportData.Transactions[i], pAccountingType, pReconID) &&
                            isDateMinValue(pReportData.Transactions[i].ReturnedDate) &&
                            !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                        {
                            // Only the first transaction seen for a GL code triggers a post.
                            // getSalesBalances then sums every matching transaction for that code
                            // and tax bucket, so later rows with the same code must be skipped or
                            // they would be counted twice.
                            lstSalesDone.Add(pReportData.Transactions[i].GLCode);
                            // Example: a GL code with rows of 100 at TaxID 1 and 15, and of 50 at
                            // TaxID 2 and 0, gives two lines, 100 and 50.
                            for (int t = 0; t < lstTaxes.Count; t++)
                            {
                                // Both start at zero; the helper assigns them in any case because
                                // they are out parameters.
                                decimal pBalance = new decimal();
                                decimal ptaxBalance = new decimal();

                                // From this struct, getSalesBalances reads Transactions, GLCode,
                                // Tax, ReconID, AccountingType and IsReturns.
                                getSalesBalances(new BalanceStruct()
                                {
                                    Transactions = pReportData.Transactions,
                                    GLCode =pReportData.Transactions[i].GLCode,
                                    IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                    ExcludeOthers = true,
                                    ReconID = pReconID,
                                    AccountingType = pAccountingType,
                                    Tax = lstTaxes[t],
                                    IsReturns = false
                                }, out pBalance, out ptaxBalance);

                                // Buckets that sum to exactly zero are left out. Offsetting
                                // amounts, for example 50 and -50, produce no line.
                                if (pBalance != 0)
                                {
                                    //Add
                                    pAccData.Add(new AccountingLineItem()
                                    {
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                        Debtor = pReportData.Balances.Debtor,
                                        IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                        IsRefund = false,
                                        IsReturns = false,
                                        IsCreditNote = false,
                                        CredNoteTransIds = new List<int>(),
                                        Amount = pBalance,
                                        AmountExl = pBalance - ptaxBalance,
                                        TaxAmount =ptaxBalance,
                                        TaxPerc = lstTaxes[t].Value,
                                        TaxID = lstTaxes[t].Key
                                    });
                                }
                            }
                        }
                    }
                }

                //Get Levies

                lstSalesDone = new List<string>();
                // Each section starts a fresh done-list, so a GL code already posted under sales
                // can still be posted here. isSales rejects rows with a LevyID, so no row is
                // summed by both sections.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Outside close-and-post, only rows belonging to this reconciliation or
                        // marked as reversals are considered. Every other section below applies
                        // the same gate.
                        if (pAccountingType == ReportAccountingType.CloseAndPost ||
                            pReportData.Transactions[i].ReconID == pReconID ||
                            pReportData.Transactions[i].IsReversal)
                        {
                            // Levies follow the same exclusions as isSales: the row is not
                            // returned, is not a payment, and in close-and-post is neither an
                            // expense other than type 26 nor a credit-note GL code. The difference
                            // is that the row must carry a LevyID, which isSales rejects.
                            if (isDateMinValue(pReportData.Transactions[i].ReturnedDate) &&
                                pReportData.Transactions[i].PaymentTypeID <= 0)
                            {
                                // For close-and-post, expense rows other than type 26 and
                                // credit-note GL codes are left to the final catch-all block, so
                                // they are not posted here.
                                if (pAccountingType == ReportAccountingType.CloseAndPost &&
                                    ((pReportData.Transactions[i].ExpenseTypeID > 0 && pReportData.Transactions[i].ExpenseTypeID != 26) ||
                                    (pReportData.Transactions[i].GLCode.EndsWith(" (Credit Note)"))))
                                {
                                    //Skip For Closing
                                }
                                else
                                {
                                    // Outside close-and-post, expense rows are never treated as
                                    // levies.
                                    if (pAccountingType == ReportAccountingType.CloseAndPost ||
                                        pReportData.Transactions[i].ExpenseTypeID <= 0)
                                    {
                                        // A GL code is marked done only when a levy row reaches
                                        // this test, so non-levy rows of the same code earlier in
                                        // the list do not block it.
                                        if (pReportData.Transactions[i].LevyID > 0 && !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                        {
                                            lstSalesDone.Add(pReportData.Transactions[i].GLCode);
                                            // The same per-bucket loop as in sales, so a levy code
                                            // with rows in two buckets yields two lines.
                                            for (int t = 0; t < lstTaxes.Count; t++)
                                            {
                                                decimal pBalance = new decimal();
                                                decimal ptaxBalance = new decimal();

                                                // The gates above only choose which GL codes get a
                                                // line. Which rows getBalances adds up for the code
                                                // and bucket, with IsLevies set, is decided inside
                                                // it.
                                                getBalances(new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                                    ExcludeOthers = true,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    Tax = lstTaxes[t],
                                                    IsLevies = true,
                                                    IsCreditNotes = false
                                                }, out pBalance, out ptaxBalance);

                                                // Levy lines take IsRefund from the row that
                                                // triggered them and leave IsReturns unset, unlike
                                                // sales lines.
                                                if (pBalance != 0)
                                                {
                                                    //Add
                                                    pAccData.Add(new AccountingLineItem()
                                                    {
                                                        GLCode = pReportData.Transactions[i].GLCode,
                                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                                        Debtor = pReportData.Balances.Debtor,
                                                        IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                                        IsRefund = pReportData.Transactions[i].IsReFund,
                                                        IsCreditNote = false,
                                                        CredNoteTransIds = new List<int>(),
                                                        Amount = pBalance,
                                                        AmountExl = pBalance - ptaxBalance,
                                                        TaxAmount = ptaxBalance,
                                                        TaxPerc = lstTaxes[t].Value,
                                                        TaxID = lstTaxes[t].Key
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Get Returns
                lstSalesDone = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    // This pass starts with its own empty list, so a GL code can be posted both in
                    // sales and here. The two sums cannot share a row, because each requires the
                    // opposite ReturnedDate state.
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // Same grouping as the sales section, but only for returned rows.
                        // getSalesBalances receives IsReturns = true, so it sums only returned
                        // rows of this GL code and bucket.
                        if (isSales(pReportData.Transactions[i], pAccountingType, pReconID) &&
                            !isDateMinValue(pReportData.Transactions[i].ReturnedDate) &&
                            !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                        {
                            lstSalesDone.Add(pReportData.Transactions[i].GLCode);
                            for (int t = 0; t < lstTaxes.Count; t++)
                            {
                                decimal pBalance = new decimal();
                                decimal ptaxBalance = new decimal();

                                getSalesBalances(new BalanceStruct()
                                {
                                    Transactions = pReportData.Transactions,
                                    GLCode = pReportData.Transactions[i].GLCode,
                                    IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                    ExcludeOthers = true,
                                    ReconID = pReconID,
                                    AccountingType = pAccountingType,
                                    Tax = lstTaxes[t],
                                    IsReturns = true
                                }, out pBalance, out ptaxBalance);

                                // Returned lines keep the sign the helper summed. Only IsReturns
                                // distinguishes them from sales lines of the same code.
                                if (pBalance != 0)
                                {
                                    //Add
                                    pAccData.Add(new AccountingLineItem()
                                    {
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                        Debtor = pReportData.Balances.Debtor,
                                        IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                        IsRefund = false,
                                        IsReturns = true,
                                        IsCreditNote = false,
                                        CredNoteTransIds = new List<int>(),
                                        Amount = pBalance,
                                        AmountExl = pBalance - ptaxBalance,
                                        TaxAmount = ptaxBalance,
                                        TaxPerc = lstTaxes[t].Value,
                                        TaxID = lstTaxes[t].Key
                                    });
                                }
                            }
                        }
                    }
                }

                //Get Expenses

                lstSalesDone = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    // In close-and-post isExpense admits only rows marked ExcludeFromOthers. A GL
                    // code whose rows differ in that flag can therefore get a line here and
                    // another in the catch-all.
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        // ExpenseTypeID 13 and refund rows are excluded here because the Discounts
                        // section posts them individually. Type 24 (credit notes) is already
                        // rejected by isExpense.
                        if (isExpense(pReportData.Transactions[i], pAccountingType, pReconID) &&
                            pReportData.Transactions[i].ExpenseTypeID != 13 &&
                            !pReportData.Transactions[i].IsReFund &&
                            !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                        {
                            // The first qualifying row of a GL code supplies the line's
                            // description, ExpenseTypeID, write-off and payment flags, and the
                            // sign rule below. If rows of different expense types share a code,
                            // that first row's type decides these for the whole summed line.
                            lstSalesDone.Add(pReportData.Transactions[i].GLCode);
                            for (int t = 0; t < lstTaxes.Count; t++)
                            {
                                decimal PBalance = new decimal();
                                decimal ptaxBalance = new decimal();

                                getExpenseBalances(new BalanceStruct()
                                {
                                    Transactions = pReportData.Transactions,
                                    GLCode = pReportData.Transactions[i].GLCode,
                                    IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                    ExcludeOthers = true,
                                    ReconID = pReconID,
                                    AccountingType = pAccountingType,
                                    Tax = lstTaxes[t]
                                }, out PBalance, out ptaxBalance);

                                // Equivalent to a non-zero check: zero balances are skipped.
                                if (PBalance < 0 || PBalance > 0)
                                {
                                    // For reconciliation exports, expense types 6, 17, 18 and 19
                                    // are posted with the opposite sign. Close-and-post keeps the
                                    // sign as summed. The IsReFund test here can never be true
                                    // because refunds were filtered out above.
                                    if (pAccountingType != ReportAccountingType.CloseAndPost)
                                    {
                                        // Example: in a reconciliation, type 17 rows summing to
                                        // 200 with tax 26 are posted as -200 with tax -26, giving
                                        // AmountExl -174.
                                        if (pReportData.Transactions[i].ExpenseTypeID == 6 ||
                                            pReportData.Transactions[i].ExpenseTypeID == 19 ||
                                            pReportData.Transactions[i].ExpenseTypeID == 17 ||
                                            pReportData.Transactions[i].ExpenseTypeID == 18 ||
                                            pReportData.Transactions[i].IsReFund)
                                        {
                                            PBalance = -1 * PBalance;
                                            ptaxBalance = -1 * ptaxBalance;
                                        }
                                    }

                                    // Expense types 6, 17, 18 and 19 are treated as payments
                                    // across this method. The same set decides the sign flip
                                    // above.
                                    bool IsPayment = pReportData.Transactions[i].ExpenseTypeID == 6 ||
                                                      pReportData.Transactions[i].ExpenseTypeID == 19 ||
                                                      pReportData.Transactions[i].ExpenseTypeID == 17 ||
                                                      pReportData.Transactions[i].ExpenseTypeID == 18;


                                    //Add
                                    pAccData.Add(new AccountingLineItem()
                                    {
                                        GLCode = pReportData.Transactions[i].GLCode,
                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                        Debtor = pReportData.Balances.Debtor,
                                        IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                        IsPayment = IsPayment,
                                        ExpenseTypeID = pReportData.Transactions[i].ExpenseTypeID,
                                        IsRefund = pReportData.Transactions[i].IsReFund,
                                        IsCreditNote = false,
                                        CredNoteTransIds = new List<int>(),
                                        Amount = PBalance,
                                        AmountExl = PBalance - ptaxBalance,
                                        TaxAmount = ptaxBalance,
                                        TaxPerc = lstTaxes[t].Value,
                                        TaxID = lstTaxes[t].Key
                                    });
                                }
                            }
                        }
                    }
                }

                //Get Credit Note
                if (pAccountingType != ReportAccountingType.CloseAndPost)
                {
                    // Credit notes have a section of their own only in reconciliation exports. In
                    // close-and-post they reach the catch-all, which flags them by type 24 or by
                    // the GL code suffix.
                    lstSalesDone = new List<string>();
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pAccountingType == ReportAccountingType.CloseAndPost ||
                                pReportData.Transactions[i].ReconID == pReconID ||
                                pReportData.Transactions[i].IsReversal)
                            {
                                // ExpenseTypeID 24 identifies a credit note.
                                if (pReportData.Transactions[i].ExpenseTypeID == 24 &&
                                    !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                {
                                    // Gives one line per GL code and bucket among type 24 rows.
                                    // The line is always flagged as a credit note and never as a
                                    // write-off or refund, whatever the triggering row says.
                                    lstSalesDone.Add(pReportData.Transactions[i].GLCode);
                                    for (int t = 0; t < lstTaxes.Count; t++)
                                    {
                                        decimal PBalance = new decimal();
                                        decimal ptaxBalance = new decimal();

                                        // The struct is kept in a variable because
                                        // getCreditNoteTransactions reuses it to collect the IDs
                                        // of the transactions behind this line.
                                        BalanceStruct pStruct = new BalanceStruct()
                                        {
                                            Transactions = pReportData.Transactions,
                                            GLCode = pReportData.Transactions[i].GLCode,
                                            IsExpenseType = true,
                                            ExcludeOthers = true,
                                            ReconID = pReconID,
                                            AccountingType = pAccountingType,
                                            Tax = lstTaxes[t],
                                            IsLevies = false,
                                            IsCreditNotes = true
                                        };

                                        getBalances(pStruct, out PBalance, out ptaxBalance);

                                        // The ID lookup runs only for non-zero lines, so credit
                                        // notes that cancel out within a bucket have their IDs
                                        // listed on no line.
                                        if (PBalance != 0)
                                        {
                                            //Add
                                            AccountingLineItem pAdd = new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = false,
                                                IsRefund = false,
                                                IsCreditNote = true,
                                                CredNoteTransIds = new List<int>(),
                                                Amount = PBalance,
                                                AmountExl = PBalance - ptaxBalance,
                                                TaxAmount = ptaxBalance,
                                                TaxPerc = lstTaxes[t].Value,
                                                TaxID = lstTaxes[t].Key
                                            };

                                            // Attaches the IDs of the individual credit-note
                                            // transactions that make up this summed line.
                                            pAdd.CredNoteTransIds.AddRange(getCreditNoteTransactions(pStruct, pAdd));

                                            pAccData.Add(pAdd);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Get Discounts
                lstSalesDone = new List<string>();
                // This section posts one line per qualifying transaction, at the row's own amount
                // and tax rather than a summed bucket, so a GL code can appear many times.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == ReportAccountingType.CloseAndPost ||
                            pReportData.Transactions[i].ReconID == pReconID ||
                            pReportData.Transactions[i].IsReversal)
                        {
                            // Only expense rows are considered here; payment and sales rows never
                            // reach the discount test.
                            if (pReportData.Transactions[i].ExpenseTypeID > 0)
                            {
                                // Used here only to exclude payment-type expenses; the line itself
                                // is posted with IsPayment false.
                                bool IsPayment = pReportData.Transactions[i].ExpenseTypeID == 6 ||
                                                   pReportData.Transactions[i].ExpenseTypeID == 19 ||
                                                   pReportData.Transactions[i].ExpenseTypeID == 17 ||
                                                   pReportData.Transactions[i].ExpenseTypeID == 18;

                                // Credit notes and payment-type expenses are handled in their own
                                // sections, so they are excluded before the discount test.
                                if (!(pReportData.Transactions[i].ExpenseTypeID == 24 || IsPayment))
                                {
                                    // Discount rows are ExpenseTypeID 13 or refund rows. Type 13
                                    // is excluded from the expense section, and so are refunds.
                                    if (pReportData.Transactions[i].ExpenseTypeID == 13 ||
                                        pReportData.Transactions[i].IsReFund
                                        )
                                    {
                                        // Each line copies the row's own tax rate, TaxID,
                                        // EffectiveDate and CreatedDate, none of which the summed
                                        // sections set.
                                        decimal pAmt = pReportData.Transactions[i].Amount;
                                        decimal pTax = pReportData.Transactions[i].TaxAmount;

                                        // A row with a zero amount is skipped even when its tax is
                                        // non-zero. IsDepositPayment marks rows dated after
                                        // Balances.CloseDate, the same split that separates
                                        // deposits from payments below.
                                        if (pAmt != 0)
                                        {
                                            // Only refunds can trigger the flip here, because
                                            // payment types were already excluded. So in
                                            // reconciliation exports a refund line is posted with
                                            // the opposite sign, while type 13 keeps its sign.
                                            if (pAccountingType != ReportAccountingType.CloseAndPost)
                                            {
                                                if (pReportData.Transactions[i].ExpenseTypeID == 6 ||
                                                    pReportData.Transactions[i].ExpenseTypeID == 19 ||
                                                    pReportData.Transactions[i].ExpenseTypeID == 17 ||
                                                    pReportData.Transactions[i].ExpenseTypeID == 18 ||
                                                    pReportData.Transactions[i].IsReFund)
                                                {
                                                    pAmt = -1 * pAmt;
                                                    pTax = -1 * pTax;
                                                }
                                            }


                                            //Add
                                            pAccData.Add(new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = pReportData.Transactions[i].ExpenseTypeID == 14,
                                                IsPayment = false,
                                                IsRefund = pReportData.Transactions[i].ExpenseTypeID != 13 &&
                                                 pReportData.Transactions[i].IsReFund,
                                                IsCreditNote = false,
                                                IsDepositPayment = pReportData.Transactions[i].EffectiveDate >
                                                                    pReportData.Balances.CloseDate,
                                                CredNoteTransIds = new List<int>(),
                                                Amount = pAmt,
                                                AmountExl = pAmt - pTax,
                                                TaxAmount = pTax,
                                                TaxPerc = pReportData.Transactions[i].TaxPercentage,
                                                TaxID = pReportData.Transactions[i].TaxID,
                                                EffectiveDate = pReportData.Transactions[i].EffectiveDate,
                                                DateCreated = pReportData.Transactions[i].CreatedDate
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Get Deposits
                lstSalesDone = new List<string>();
                // Deposits and payments share the same row filter and are told apart only by
                // EffectiveDate against Balances.CloseDate, so every payment row lands in exactly
                // one of the two sections.
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == ReportAccountingType.CloseAndPost ||
                            pReportData.Transactions[i].ReconID == pReconID ||
                            pReportData.Transactions[i].IsReversal)
                        {
                            // PaymentTypeID 20 with no invoice is a payment made. Those are
                            // handled only by the Payments Made section, so they are kept out of
                            // both deposits and payments.
                            if (pReportData.Transactions[i].PaymentTypeID > 0 &&
                                !(pReportData.Transactions[i].PaymentTypeID == 20 && pReportData.Transactions[i].InvoiceID <= 0))
                            {
                                // A row dated after the close date is a deposit. A row dated one
                                // day later lands here, while one dated exactly at the close date
                                // goes to Payments.
                                if (!(pReportData.Transactions[i].EffectiveDate <= pReportData.Balances.CloseDate))
                                {
                                    // With PostPaymentsSummary on, one summed line is posted per
                                    // GL code. With it off, the duplicate check is bypassed and
                                    // every transaction gets its own line at its own amount.
                                    if (!GarletorCache.ActiveVenue.PostPaymentsSummary ||
                                        !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                    {
                                        // The code is recorded in both modes. When not
                                        // summarising, the first operand of the test above is
                                        // already true, so the recorded codes make no difference.
                                        lstSalesDone.Add(pReportData.Transactions[i].GLCode);

                                        decimal pBalance = new decimal();

                                        if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                        {
                                            getBalances(new BalanceStruct()
                                            {
                                                Transactions = pReportData.Transactions,
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                IsDeposit = true,
                                                ReconID = pReconID,
                                                AccountingType = pAccountingType,
                                                CloseDate = pReportData.Balances.CloseDate,
                                                IsLevies = false
                                            }, out pBalance);
                                        }
                                        else
                                        {
                                            // Without the summary switch, each row is posted at
                                            // its own Amount, one line per row.
                                            pBalance = pReportData.Transactions[i].Amount;
                                        }

                                        if (pBalance != 0)
                                        {
                                            // Reconciliation exports post deposits with the
                                            // opposite sign. No tax split is recorded on deposit
                                            // lines.
                                            if (pAccountingType != ReportAccountingType.CloseAndPost)
                                            {
                                                // Example: a 500 deposit in a reconciliation is
                                                // posted as -500, while close-and-post keeps 500.
                                                pBalance *= -1;
                                            }

                                            //Add
                                            pAccData.Add(new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = false,
                                                IsRefund = false,
                                                IsCreditNote = false,
                                                CredNoteTransIds = new List<int>(),
                                                Amount = pBalance,
                                                IsDepositPayment = true,
                                                IsPaymentMade = pReportData.Transactions[i].PaymentTypeID == 20, IsPayment = true
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Get Payments
                lstSalesDone = new List<string>();
                if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                {
                    for (int i = 0; i < pReportData.Transactions.Count; i++)
                    {
                        if (pAccountingType == ReportAccountingType.CloseAndPost ||
                            pReportData.Transactions[i].ReconID == pReconID ||
                            pReportData.Transactions[i].IsReversal)
                        {
                            // The same test as in Deposits. A type 20 payment tied to an invoice
                            // counts as an ordinary payment here, and only type 20 without an
                            // invoice is a payment made.
                            if (pReportData.Transactions[i].PaymentTypeID > 0 &&
                                !(pReportData.Transactions[i].PaymentTypeID == 20 && pReportData.Transactions[i].InvoiceID <= 0))
                            {
                                // Payments dated on or before the close date, the counterpart of
                                // the Deposits test.
                                if (!(pReportData.Transactions[i].EffectiveDate > pReportData.Balances.CloseDate))
                                {
                                    if (!GarletorCache.ActiveVenue.PostPaymentsSummary ||
                                        !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                    {
                                        lstSalesDone.Add(pReportData.Transactions[i].GLCode);

                                        decimal pBalance = new decimal();
                                        decimal pTaxBalance = new decimal();

                                        if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                        {
                                            // AllTaxes = true asks for one balance across all tax
                                            // rates, so payment lines are not split by tax bucket.
                                            getPaymentBalances(new BalanceStruct()
                                            {
                                                Transactions = pReportData.Transactions,
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                IsDeposit = false,
                                                ReconID = pReconID,
                                                AccountingType = pAccountingType,
                                                CloseDate = pReportData.Balances.CloseDate,
                                                PaymentsMade = false,
                                                AllTaxes = true,
                                                Invoiced = false
                                            }, out pBalance, out pTaxBalance);
                                        }
                                        else
                                        {
                                            pBalance = pReportData.Transactions[i].Amount;
                                            // The tax amount is read here but the line below
                                            // records only the gross amount.
                                            pTaxBalance = pReportData.Transactions[i].TaxAmount;
                                        }

                                        // Zero-amount payments post nothing. IsPaymentMade can be
                                        // true here only for type 20 rows tied to an invoice,
                                        // since the other type 20 rows were filtered out.
                                        if (pBalance != 0)
                                        {
                                            if (pAccountingType != ReportAccountingType.CloseAndPost)
                                            {
                                                // Example: a payment of 300 becomes -300 in a
                                                // reconciliation, while close-and-post keeps 300.
                                                pBalance *= -1;
                                            }

                                            //Add
                                            pAccData.Add(new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription = pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = false,
                                                IsRefund = false,
                                                IsCreditNote = false,
                                                CredNoteTransIds = new List<int>(),
                                                Amount = pBalance,
                                                IsPaymentMade = pReportData.Transactions[i].PaymentTypeID == 20, IsPayment = true
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Get Payments Made
                if (pAccountingType == ReportAccountingType.CloseAndPost)
                {
                    // Payments made in close-and-post cover every type 20 row without an invoice.
                    // There is no ReconID gate and no close-date split, so rows on either side of
                    // the close date are posted here with their sign unchanged.
                    lstSalesDone = new List<string>();
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            // These are exactly the rows kept out of Deposits and Payments, so
                            // each such row is posted in this section only.
                            if (pReportData.Transactions[i].PaymentTypeID == 20 &&
                                pReportData.Transactions[i].InvoiceID <= 0)
                            {
                                // Same summary switch as Deposits: one line per GL code when
                                // summarising, otherwise one per transaction.
                                if (!GarletorCache.ActiveVenue.PostPaymentsSummary ||
                                    !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                {
                                    lstSalesDone.Add(pReportData.Transactions[i].GLCode);

                                    // When summarising, payments made are split by tax bucket,
                                    // unlike ordinary payments, which ask for one balance across
                                    // all rates.
                                    for (int t = 0; t < lstTaxes.Count; t++)
                                    {
                                        decimal pBalance = new decimal();
                                        decimal pTaxBalance = new decimal();

                                        if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                        {
                                            getPaymentBalances(new BalanceStruct()
                                            {
                                                Transactions = pReportData.Transactions,
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                IsExpenseType = false,
                                                ExcludeOthers = true,
                                                ReconID = pReconID,
                                                AccountingType = pAccountingType,
                                                CloseDate = pReportData.Balances.CloseDate,
                                                Tax = lstTaxes[t],
                                                PaymentsMade = true,
                                                AllTaxes = false,
                                                Invoiced = false
                                            }, out pBalance, out pTaxBalance);
                                        }
                                        else
                                        {
                                            // When not summarising, the tax loop still runs over
                                            // every bucket. Only the bucket equal to this
                                            // transaction's own TaxID and rate is posted, which
                                            // gives one line per transaction.
                                            if (lstTaxes[t].Key != pReportData.Transactions[i].TaxID)
                                            {
                                                // Example: a row at TaxID 1 and 15, with buckets (1,
                                                // 15) and (2, 0), posts on the first pass and skips
                                                // the second, so the row gives a single line.
                                                continue;
                                            }
                                            // The rate must match as well, since one TaxID can
                                            // hold several buckets.
                                            if (lstTaxes[t].Value != pReportData.Transactions[i].TaxPercentage)
                                            {
                                                continue;
                                            }

                                            pBalance = pReportData.Transactions[i].Amount;
                                            pTaxBalance = pReportData.Transactions[i].TaxAmount;
                                        }

                                        // Unlike deposit and payment lines, payment-made lines
                                        // carry the tax split, AmountExl, and the bucket's TaxPerc
                                        // and TaxID.
                                        if (pBalance != 0)
                                        {
                                            // Close-and-post keeps the summed sign; the
                                            // reconciliation branch below negates both the amount
                                            // and the tax.
                                            pAccData.Add(new AccountingLineItem()
                                            {
                                                GLCode = pReportData.Transactions[i].GLCode,
                                                GLDescription =
                                                    pReportData.Transactions[i].GLDescription,
                                                Debtor = pReportData.Balances.Debtor,
                                                IsWriteOff = false,
                                                IsRefund = false,
                                                IsCreditNote = false,
                                                CredNoteTransIds = new List<int>(),
                                                Amount = pBalance,
                                                AmountExl = pBalance - pTaxBalance,
                                                TaxAmount = pTaxBalance,
                                                TaxPerc = lstTaxes[t].Value,
                                                TaxID = lstTaxes[t].Key,
                                                IsPaymentMade = true, IsPayment = true
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Mirrors the close-and-post branch above line for line, apart from the row
                    // gate and the sign.
                    lstSalesDone = new List<string>();
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            // Reconciliation variant of payments made: restricted to this
                            // reconciliation or to reversals, and then negated.
                            if (pReportData.Transactions[i].ReconID == pReconID ||
                                pReportData.Transactions[i].IsReversal)
                            {
                                if (pReportData.Transactions[i].PaymentTypeID == 20 &&
                                    pReportData.Transactions[i].InvoiceID <= 0)
                                {
                                    if (!GarletorCache.ActiveVenue.PostPaymentsSummary ||
                                        !lstSalesDone.Contains(pReportData.Transactions[i].GLCode))
                                    {
                                        lstSalesDone.Add(pReportData.Transactions[i].GLCode);

                                        for (int t = 0; t < lstTaxes.Count; t++)
                                        {
                                            decimal pBalance = new decimal();
                                            decimal pTaxBalance = new decimal();

                                            // As above, summing splits by tax bucket; without it,
                                            // only the row's own bucket is posted.
                                            if (GarletorCache.ActiveVenue.PostPaymentsSummary)
                                            {
                                                getPaymentBalances(new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsExpenseType = false,
                                                    ExcludeOthers = true,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    CloseDate = pReportData.Balances.CloseDate,
                                                    Tax = lstTaxes[t],
                                                    PaymentsMade = true,
                                                    AllTaxes = false,
                                                    Invoiced = false
                                                }, out pBalance, out pTaxBalance);
                                            }
                                            else
                                            {
                                                // The same per-row bucket match as in the
                                                // close-and-post branch: both the TaxID and the rate
                                                // must match.
                                                if (lstTaxes[t].Key != pReportData.Transactions[i].TaxID)
                                                {
                                                    continue;
                                                }
                                                if (lstTaxes[t].Value != pReportData.Transactions[i].TaxPercentage)
                                                {
                                                    continue;
                                                }

                                                pBalance = pReportData.Transactions[i].Amount;
                                                pTaxBalance = pReportData.Transactions[i].TaxAmount;
                                            }

                                            // Zero balances are skipped before the sign change, so
                                            // the flip never produces a line for an empty bucket.
                                            if (pBalance != 0)
                                            {
                                                // Both the gross amount and the tax are flipped, so
                                                // AmountExl keeps the same relation. For example,
                                                // 115 and 15 become -115 and -15, giving -100.
                                                pBalance *= decimal.MinusOne;
                                                pTaxBalance *= decimal.MinusOne;

                                                pAccData.Add(new AccountingLineItem()
                                                {
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    GLDescription =
                                                        pReportData.Transactions[i].GLDescription,
                                                    Debtor = pReportData.Balances.Debtor,
                                                    IsWriteOff = false,
                                                    IsRefund = false,
                                                    IsCreditNote = false,
                                                    CredNoteTransIds = new List<int>(),
                                                    Amount = pBalance,
                                                    AmountExl = pBalance - pTaxBalance,
                                                    TaxAmount = pTaxBalance,
                                                    TaxPerc = lstTaxes[t].Value,
                                                    TaxID = lstTaxes[t].Key,
                                                    IsPaymentMade = true, IsPayment = true
                                                });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Close-and-post catch-all. It posts expense rows not marked ExcludeFromOthers,
                // which isExpense rejects in close-and-post, so each such row is picked up here
                // and not by the expense section. ExcludeOthers = false is passed so the balance
                // includes them.
                if (pAccountingType == ReportAccountingType.CloseAndPost)
                {
                    // lstAlreadyPosted is fresh for this pass, so a GL code posted by an earlier
                    // section can be posted again here if other rows of it qualify.
                    List<string> lstAlreadyPosted = new List<string>();
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pAccountingType == ReportAccountingType.CloseAndPost ||
                                pReportData.Transactions[i].ReconID == pReconID ||
                                pReportData.Transactions[i].IsReversal)
                            {
                                // Type 13 is left out because the discount section posts it per
                                // row, and rows marked ExcludeFromOthers were taken by the expense
                                // section.
                                if (pReportData.Transactions[i].ExpenseTypeID > 0 &&
                                    !pReportData.Transactions[i].ExcludeFromOthers &&
                                    pReportData.Transactions[i].ExpenseTypeID != 13)
                                {
                                    // Refund rows are skipped here unless they are credit notes,
                                    // either by type 24 or by the " (Credit Note)" GL code suffix.
                                    if (!pReportData.Transactions[i].IsReFund ||
                                        pReportData.Transactions[i].ExpenseTypeID == 24 ||
                                         pReportData.Transactions[i].GLCode.EndsWith(" (Credit Note)"))
                                    {
                                        // lstAlreadyPosted plays the same role as lstSalesDone:
                                        // one summed line per GL code and tax bucket.
                                        if (!lstAlreadyPosted.Contains(pReportData.Transactions[i].GLCode))
                                        {
                                            // The first qualifying row of the code supplies the
                                            // refund flag, ExpenseTypeID and credit-note test for
                                            // every bucket line of that code.
                                            lstAlreadyPosted.Add(pReportData.Transactions[i].GLCode);
                                            for (int t = 0; t < lstTaxes.Count; t++)
                                            {
                                                decimal pBalance = new decimal();
                                                decimal pTaxBalance = new decimal();

                                                BalanceStruct pStruct = new BalanceStruct()
                                                {
                                                    Transactions = pReportData.Transactions,
                                                    GLCode = pReportData.Transactions[i].GLCode,
                                                    IsExpenseType = pReportData.Transactions[i].ExpenseTypeID > 0,
                                                    ExcludeOthers = false,
                                                    ReconID = pReconID,
                                                    AccountingType = pAccountingType,
                                                    Tax = lstTaxes[t],
                                                    IsCreditNotes = false
                                                };

                                                getBalances(pStruct, out pBalance, out pTaxBalance);

                                                if (pBalance != 0)
                                                {
                                                    // IsCreditNote matches type 24 or a GL code
                                                    // containing the suffix anywhere. IsWriteOff is
                                                    // always false on catch-all lines, even for type 14,
                                                    // and IsAllocation is set to false.
                                                    AccountingLineItem pAdd = new AccountingLineItem()
                                                    {
                                                        GLCode = pReportData.Transactions[i].GLCode,
                                                        GLDescription = pReportData.Transactions[i].GLDescription,
                                                        Debtor = pReportData.Balances.Debtor,
                                                        IsWriteOff = false,
                                                        IsRefund =
                                                            pReportData.Transactions[i].IsReFund,
                                                        IsCreditNote =
                                                            pReportData.Transactions[i].ExpenseTypeID == 24 ||
                                                             pReportData.Transactions[i].GLCode.Contains(" (Credit Note)"),
                                                        CredNoteTransIds = new List<int>(),
                                                        Amount = pBalance,
                                                        AmountExl = pBalance - pTaxBalance,
                                                        TaxAmount = pTaxBalance,
                                                        TaxPerc = lstTaxes[t].Value,
                                                        ExpenseTypeID =
                                                            pReportData.Transactions[i].ExpenseTypeID,
                                                        TaxID = lstTaxes[t].Key,
                                                        IsAllocation =
                                                            false
                                                    };

                                                    // Credit-note lines carry the IDs of their
                                                    // underlying transactions, the same as in the
                                                    // reconciliation credit-note section.
                                                    if (pAdd.IsCreditNote)
                                                    {
                                                        // The lookup gets the same struct that produced the
                                                        // balance, so it sees the same GL code and tax
                                                        // bucket.
                                                        pAdd.CredNoteTransIds.AddRange(getCreditNoteTransactions(pStruct, pAdd));
                                                    }

                                                    // The sign adjustment is applied before IsPayment is
                                                    // set, so the payment flag is assigned to the
                                                    // returned item rather than to the original one.
                                                    pAdd = adjustAmountNegative(pAccountingType, pAdd);

                                                    // Refunds, expense types 6, 17, 18 and 19, and any
                                                    // type that GarletorCache.IsRefund reports are
                                                    // flagged as payments.
                                                    pAdd.IsPayment = pReportData.Transactions[i].IsReFund || pReportData.Transactions[i].ExpenseTypeID == 17
                                                        || pReportData.Transactions[i].ExpenseTypeID == 19 || pReportData.Transactions[i].ExpenseTypeID == 18
                                                        || pReportData.Transactions[i].ExpenseTypeID == 18 || pReportData.Transactions[i].ExpenseTypeID == 6 || GarletorCache.IsRefund(pReportData.Transactions[i].ExpenseTypeID);

                                                    // Every non-zero bucket is appended as its own line;
                                                    // nothing here merges it with lines of the same code
                                                    // from earlier sections.
                                                    pAccData.Add(pAdd);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
            // Also reached after the catch, with whatever lines were appended before the throw.
            return pAccData;
        }

        /// <summary>
        /// Decides whether a transaction counts as a sale. Payments and levies are never sales. In
        /// close-and-post, expense rows count only when they are type 26, and credit-note GL codes
        /// never count. In reconciliation exports, expense rows never count, and only rows of this
        /// export or reversals qualify.
        /// </summary>
        private static bool isSales(AccountingTransStruct pTran, ReportAccountingType pAccountingType, int pExportID)
        {
            // Callers pass pReconID as pExportID. Close-and-post skips this gate entirely.
            if (pAccountingType != ReportAccountingType.CloseAndPost &&
                pTran.ReconID != pExportID &&
                !pTran.IsReversal)
            {
                return false;
            }

            // A payment type wins over everything else, so a row carrying both an expense type and
            // a payment type is never a sale.
            if (pTran.PaymentTypeID > 0)
            {
                return false;
            }

            // Example: in close-and-post, a type 26 row passes this block; a type 14 row does not,
            // and neither does a row with no expense type whose GL code ends in " (Credit Note)".
            if (pAccountingType == ReportAccountingType.CloseAndPost)
            {
                // Type 26 is the one expense type posted as a sale in close-and-post. It is also
                // rejected by isExpense, so it is never counted twice.
                if ((pTran.ExpenseTypeID > 0 && pTran.ExpenseTypeID != 26) ||
                    (pTran.GLCode.EndsWith(" (Credit Note)")))
                {
                    return false;
                }
            }

            // In a reconciliation, any expense type fails, including 26.
            if (pAccountingType != ReportAccountingType.CloseAndPost &&
                pTran.ExpenseTypeID > 0)
            {
                return false;
            }

            if (pTran.LevyID > 0)
            {
                return false;
            }
            // Example: a reconciliation row of this export with no payment, expense or levy ID
            // passes every test and is a sale.
            return true;
        }


        /// <summary>
        /// Decides whether a transaction belongs in the grouped expense section. Payments and rows
        /// without an ExpenseTypeID are never expenses, and credit notes (type 24) never are. In
        /// close-and-post, only rows marked ExcludeFromOthers qualify, excluding credit-note codes,
        /// type 26, refunds and type 6. The rest go to the catch-all block.
        /// </summary>
        private static bool isExpense(AccountingTransStruct pTran, ReportAccountingType pAccountingType, int pExportID)
        {
            if (pAccountingType != ReportAccountingType.CloseAndPost &&
                pTran.ReconID != pExportID &&
                !pTran.IsReversal)
            {
                return false;
            }

            // Rows carrying both an expense type and a payment type are left to the payment
            // sections.
            if (pTran.ExpenseTypeID <= 0 || pTran.PaymentTypeID > 0)
            {
                return false;
            }

            if (pAccountingType == ReportAccountingType.CloseAndPost)
            {
                // Example: in close-and-post, a type 5 row marked ExcludeFromOthers and not a
                // refund passes. The same row unmarked fails here and is taken by the catch-all.
                if (pTran.GLCode.EndsWith(" (Credit Note)") ||
                    pTran.ExpenseTypeID == 26 ||
                    !pTran.ExcludeFromOthers ||
                    pTran.IsReFund ||
                    pTran.ExpenseTypeID == 6)
                {
                    return false;
                }
            }

            // Type 24 fails in both export kinds; in reconciliations credit notes are summed in
            // their own section.
            if (pTran.ExpenseTypeID == 24)
            {
                return false;
            }
            // In a reconciliation, refunds and type 6 are not rejected here. The expense section
            // filters out refunds and type 13 itself, and type 6 there is posted with the flipped
            // sign.
            return true;
        }

        /// <summary>
        /// Sums the amount and tax of every sale that matches the GL code and the exact tax pair.
        /// When IsReturns is true it sums only returned rows, otherwise only rows that were not
        /// returned. Both outputs start at zero and stay zero when nothing matches or the list is
        /// empty.
        /// </summary>
        private static void getSalesBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance)
        {
            // Assigned before the try, so the out parameters hold zero even if the loop throws at
            // its first row.
            balance = new decimal();
            taxBalance = new decimal();

            try
            {
                if (pBalanceStruct.Transactions != null && pBalanceStruct.Transactions.Count > 0)
                {
                    for (int i = 0; i < pBalanceStruct.Transactions.Count; i++)
                    {
                        // A row counts only on an exact match of the GL code (ordinal,
                        // case-sensitive string equality) and of both parts of the tax pair. For
                        // the returned state, IsReturns true needs a real ReturnedDate and false
                        // needs an unset one. A returned row asked for with IsReturns false
                        // compares false == true and is skipped.
                        if (isSales(pBalanceStruct.Transactions[i], pBalanceStruct.AccountingType, pBalanceStruct.ReconID) &&
                            pBalanceStruct.IsReturns == !isDateMinValue(pBalanceStruct.Transactions[i].ReturnedDate) &&
                            pBalanceStruct.GLCode == pBalanceStruct.Transactions[i].GLCode &&
                            pBalanceStruct.Tax.Value == pBalanceStruct.Transactions[i].TaxPercentage &&
                            pBalanceStruct.Tax.Key == pBalanceStruct.Transactions[i].TaxID)
                        {
                            // Amounts and tax are added with their stored signs and without
                            // rounding, so a row of -50 cancels a row of 50 in the same bucket.
                            balance += pBalanceStruct.Transactions[i].Amount;
                            taxBalance += pBalanceStruct.Transactions[i].TaxAmount;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the partial sums already accumulated are kept in the out values.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
            }
        }

        /// <summary>
        /// A returned date counts as unset when it equals either the SQL Server datetime minimum
        /// (1753-01-01) or DateTime.MinValue. Values read from the database and default struct
        /// values can each carry one of the two.
        /// </summary>
        private static bool isDateMinValue(DateTime pDate)
        {
            return (pDate == SqlDateTime.MinValue.Value || pDate == DateTime.MinValue);
        }
    }
}
