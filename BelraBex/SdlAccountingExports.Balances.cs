using System;
using System.Collections.Generic;
using System.Linq;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace BelraBex
{
    public partial class SdlAccountingExports
    {
        /// <summary>
        /// True when a transaction belongs to the export: every row for close-and-post, otherwise
        /// the rows of this reconciliation and reversals.
        /// </summary>
        private static bool inExport(AccountingTransStruct pTran, BalanceStruct pBalanceStruct)
        {
            return pBalanceStruct.AccountingType == ReportAccountingType.CloseAndPost || pTran.ReconID == pBalanceStruct.ReconID || pTran.IsReversal;
        }

        private static bool inTaxBucket(AccountingTransStruct pTran, BalanceStruct pBalanceStruct)
        {
            return pBalanceStruct.Tax.Key == pTran.TaxID && pBalanceStruct.Tax.Value == pTran.TaxPercentage;
        }

        /// <summary>
        /// The rows one ledger line sums: of its GL code and tax bucket, and levies (not returned, not
        /// payments), credit notes (expense type 24), or, for the close-and-post catch-all, expense
        /// rows (other than discounts, type 13) not excluded from others.
        /// </summary>
        private static IEnumerable<AccountingTransStruct> balanceRows(BalanceStruct pBalanceStruct)
        {
            if (pBalanceStruct.Transactions == null) yield break;
            foreach (AccountingTransStruct lTran in pBalanceStruct.Transactions)
            {
                if (!inExport(lTran, pBalanceStruct) || lTran.GLCode != pBalanceStruct.GLCode || !inTaxBucket(lTran, pBalanceStruct))
                    continue;
                if (pBalanceStruct.IsLevies)
                {
                    if (lTran.LevyID <= 0 || !isDateMinValue(lTran.ReturnedDate) || lTran.PaymentTypeID > 0)
                        continue;
                }
                else if (pBalanceStruct.IsCreditNotes)
                {
                    if (lTran.ExpenseTypeID != 24)
                        continue;
                }
                else if ((lTran.ExpenseTypeID > 0) != pBalanceStruct.IsExpenseType || lTran.PaymentTypeID > 0 ||
                         (!pBalanceStruct.ExcludeOthers && (lTran.ExcludeFromOthers || lTran.ExpenseTypeID == 13)))
                    continue;
                yield return lTran;
            }
        }

        private static void getBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance)
        {
            List<AccountingTransStruct> lRows = balanceRows(pBalanceStruct).ToList();
            balance = lRows.Sum(t => t.Amount);
            taxBalance = lRows.Sum(t => t.TaxAmount);
        }

        /// <summary>
        /// The deposits of a GL code: payments (not payments made without an invoice) that take
        /// effect after the export's closing date.
        /// </summary>
        private static void getBalances(BalanceStruct pBalanceStruct, out decimal balance)
        {
            balance = 0;
            if (pBalanceStruct.Transactions == null) return;
            foreach (AccountingTransStruct lTran in pBalanceStruct.Transactions)
            {
                if (inExport(lTran, pBalanceStruct) && lTran.GLCode == pBalanceStruct.GLCode && lTran.PaymentTypeID > 0 &&
                    !(lTran.PaymentTypeID == 20 && lTran.InvoiceID <= 0) && lTran.EffectiveDate > pBalanceStruct.CloseDate)
                    balance += lTran.Amount;
            }
        }

        /// <summary>The expenses of a GL code and tax bucket, discounts (type 13) and refunds left out.</summary>
        private static void getExpenseBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance)
        {
            balance = 0;
            taxBalance = 0;
            if (pBalanceStruct.Transactions == null) return;
            foreach (AccountingTransStruct lTran in pBalanceStruct.Transactions)
            {
                if (isExpense(lTran, pBalanceStruct.AccountingType, pBalanceStruct.ReconID) && lTran.ExpenseTypeID != 13 && !lTran.IsReFund &&
                    lTran.GLCode == pBalanceStruct.GLCode && inTaxBucket(lTran, pBalanceStruct))
                {
                    balance += lTran.Amount;
                    taxBalance += lTran.TaxAmount;
                }
            }
        }

        /// <summary>
        /// The payments of a GL code: payments made without an invoice (type 20) when PaymentsMade,
        /// else the other payments taking effect by the closing date; in the tax bucket unless
        /// AllTaxes, and on an invoice only when Invoiced.
        /// </summary>
        private static void getPaymentBalances(BalanceStruct pBalanceStruct, out decimal balance, out decimal taxBalance)
        {
            balance = 0;
            taxBalance = 0;
            if (pBalanceStruct.Transactions == null) return;
            foreach (AccountingTransStruct lTran in pBalanceStruct.Transactions)
            {
                if (!inExport(lTran, pBalanceStruct) || lTran.GLCode != pBalanceStruct.GLCode || lTran.PaymentTypeID <= 0)
                    continue;
                bool lPaymentMade = lTran.PaymentTypeID == 20 && lTran.InvoiceID <= 0;
                if (pBalanceStruct.PaymentsMade != lPaymentMade)
                    continue;
                if (!pBalanceStruct.PaymentsMade && lTran.EffectiveDate > pBalanceStruct.CloseDate)
                    continue;
                if (!pBalanceStruct.AllTaxes && !inTaxBucket(lTran, pBalanceStruct))
                    continue;
                if (pBalanceStruct.Invoiced && lTran.InvoiceID <= 0)
                    continue;
                balance += lTran.Amount;
                taxBalance += lTran.TaxAmount;
            }
        }

        /// <summary>The transactions behind a summed credit note line.</summary>
        private static List<int> getCreditNoteTransactions(BalanceStruct pBalanceStruct, AccountingLineItem pLine)
        {
            return balanceRows(pBalanceStruct).Select(t => t.TransactionID).ToList();
        }

        /// <summary>
        /// Close-and-post posts credit notes and refunds as credits: their amounts are made negative.
        /// </summary>
        private static AccountingLineItem adjustAmountNegative(ReportAccountingType pAccountingType, AccountingLineItem pLine)
        {
            if (pAccountingType == ReportAccountingType.CloseAndPost && (pLine.IsCreditNote || pLine.IsRefund) && pLine.Amount > 0)
            {
                pLine.Amount = -pLine.Amount;
                pLine.AmountExl = -pLine.AmountExl;
                pLine.TaxAmount = -pLine.TaxAmount;
            }
            return pLine;
        }
    }
}
