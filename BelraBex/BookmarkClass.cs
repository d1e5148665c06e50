/*
 * Renders a debtor's statement as one HTML table string, with its rows grouped into sections.
 * getStatementTransactions2 first lists invoices with their allocated payments and a running
 * total. It then lists payments and expenses that are not fully allocated. For statement types
 * other than Current, it also lists invoices next to the payments and expenses allocated to them,
 * and then paid commissions. The two mayNotShow overloads decide which rows to skip, by amount and
 * by date range, and every cell is built by getTableData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.CSharp;
using System.Xml.Serialization.Advanced;
using DatabaseHandlers;
using System.Data.SqlClient;
using System.Windows;
using SBase;


namespace BelraBex
{
    public partial class BookmarkClass
    {

		/// <summary>
		/// Builds the statement table from the debtor's invoice, payment, expense, allocation and
		/// commission arrays, matched on mInvoiceID and mTransactionID. pTrans is never read here.
		/// pBalance and pUnAllocated are reset and then added to as rows are written.
		/// pStatementType picks the filters used by mayNotShow, and whether the allocation and
		/// commission sections are added.
		/// </summary>
		private string getStatementTransactions2(Enums.HTMLDocType pHTMLDocType,
                                                 List<BrameviaTransactionLayout.sTransDispInfo> pTrans, 
                                                 Decimal pBalance, 
                                                 Decimal pUnAllocated, 
                                                 BrameviaDebtor pDebtor, 
                                                 System.DateTime pStartDate, 
                                                 System.DateTime pEndDate, 
                                                 BrameviaHTMLDoc.StatementType pStatementType)
        {
            string lColour = "##000000";

			string sTable2 = "<table border=\"0\" cellpadding=\"3\" cellspacing=\"1\" style=\"table-layout: fixed;  width:100%\">";

			// The header has six columns with fixed percentage widths that add up to 100
			// (12+10+42+14+14+8). Body rows are meant to line up with these columns.
			sTable2 += "<THEAD>";
			sTable2 += "<tr style=\"border-bottom: 2px\">";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:bottom; width:12%\"><span style=\"color:" + lColour + "\">Date</span></th>";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:center; vertical-align:bottom; width:10%\"><span style=\"color:" + lColour + "\">Invoice<br>Number</span></th>";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:left; vertical-align:bottom; width:42%\"><span style=\"color:" + lColour + "\">Description</span></th>";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:bottom; width:14%\"><span style=\"color:" + lColour + "\">Invoice<br>Amount</span></th>";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:bottom; width:14%\"><span style=\"color:" + lColour + "\">Cumulative<br>Outstanding</span></th>";
			sTable2 += "<th style=\"background-color:" + lColour + "; font-family: Arial, Helvetica, sans-serif; text-align:right; vertical-align:bottom; width:8%\"><span style=\"color:" + lColour + "\">Days<br>Old</span></th>";
            sTable2 += "</tr>";
            sTable2 += "</THEAD>";

			sTable2 += "<tbody>";

            // Both totals start from zero no matter what the caller passes in. They are built up
            // only from the rows that pass the filters below.
            pBalance = 0;
            pUnAllocated = 0;
            Decimal lPaymentAmount = 0;

            // If pDebtor is null, no body rows are added and the string is returned straight after
            // the opening tbody tag.
            if (pDebtor != null)
            {
                bool lHasOpenInvoices;
                List<int> lInvoicesAdded = new List<int>();
                // lCumulative is the running total shown in the Cumulative Outstanding column. It
                // carries on from the invoice section into the payment and expense sections, but
                // the allocation and commission sections do not change it.
                Decimal lCumulative = 0;

				if (pDebtor.DebtorInvoices != null)
				{
                    Structs.DebtorInvoice lDInv;
                    for (int i = 0; i < pDebtor.DebtorInvoices.Length; i++)
                    {
                        lDInv = pDebtor.DebtorInvoices[i];
                        // The zero-balance filter applies only to account debtors, meaning
                        // AccountID above zero and ReservationID not above zero. For example, on a
                        // Current statement an invoice with balance 0.004 rounds to 0.00 and is
                        // skipped.
                        if ((pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0) && mayNotShow(lDInv.balance, pStatementType)) continue;

                        if (mayNotShow(lDInv.mDate, pStartDate, pEndDate, pStatementType)) continue;

                        // Invoices with an ID of zero or less are dropped after the date check, so
                        // they add nothing to the total or the balance.
                        if (lDInv.mInvoiceID <= 0) continue;

                        // Sums every allocation tied to this invoice, whatever payment or expense
                        // it came from.
                        Decimal lPaymentTot = 0;
						if (pDebtor.PaymentAllocations != null)
						{
							foreach (Structs.DebtorTrans lDT in pDebtor.PaymentAllocations)
							{
								if (lDT.mInvoiceID == lDInv.mInvoiceID) {
									lPaymentTot += lDT.mAmount;
								}
							}
						}
                        Decimal lInvAmount;
                        lInvAmount = lDInv.mTotal;
                        // For account debtors the invoice row shows what is left after
                        // allocations. For example, a total of 100 with one allocation of 40 shows
                        // 60. The later allocation row adds 40 back, so the running total still
                        // moves by 100. For other debtors the full 100 is shown, and the
                        // allocation rows are added on top of it.
                        if ((pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0))
                        {
                            lInvAmount = lInvAmount - lPaymentTot;
                        }
                        lCumulative += lInvAmount;

                        sTable2 += "<tr>";
                        // A date equal to the SQL Server minimum date is treated as no date and
                        // shown as a blank cell. Every date cell in this method follows the same
                        // rule.
                        sTable2 += getTableData(lDInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lDInv.mDate.ToString("dd-MMM-yy") : "", true, "left");
                        sTable2 += getTableData(lDInv.mInvoiceID.ToString(), true, "center");
                        // If there is a voucher, it is added in parentheses after the description.
                        sTable2 += getTableData((lDInv.mDescription + (string.IsNullOrEmpty(lDInv.mVoucher)?"":" (" + lDInv.mVoucher + ")")), true, "left");
                        sTable2 += getTableData(lInvAmount.CurrenceyFormat(), true, "right");
                        // The cumulative and days-old cells are written only when no allocation
                        // points at this invoice. If one does, the invoice row has four cells, and
                        // its allocation rows below it carry the running total.
                        if ((pDebtor.PaymentAllocations == null) || (pDebtor.PaymentAllocations.Length <= 0) || pDebtor.PaymentAllocations.All(D => (D.mInvoiceID != lDInv.mInvoiceID)))
                        {
                            DateTime lInvoiceDate = lDInv.mDate;
                            DateTime lNow = DateTime.Now;
                            // The days-old count is TimeSpan.Days, so part days are dropped. An
                            // invoice dated 10 days and 20 hours ago shows 10.
                            TimeSpan countDay = lNow.Subtract(lInvoiceDate);
                            sTable2 += getTableData(lCumulative.CurrenceyFormat(), true, "right");
                            sTable2 += getTableData(countDay.Days.ToString(), true, "right");
                        }

                        sTable2 += "</tr>";

                        // Each matching allocation adds its own amount to the running total, in
                        // array order, before it is packed. Each row therefore shows the total as
                        // it stood after that allocation.
                        List<string> lPayments = new List<string>();
                        if (pDebtor.PaymentAllocations != null)
                        {
                            for(int j = 0; j < pDebtor.PaymentAllocations.Length; j++)
                            {
                                if (pDebtor.PaymentAllocations[j].mInvoiceID == lDInv.mInvoiceID)
                                {
                                    lCumulative += pDebtor.PaymentAllocations[j].mAmount;

                                    // Each allocated payment row is packed into a comma-separated
                                    // string of seven parts: "<tr>", date, empty invoice cell,
                                    // description, amount, running total and "</tr>". The split
                                    // below depends on this exact order, and rejoins any commas
                                    // inside the description. Amounts use invariant "0.00" so
                                    // Decimal.Parse below reads them back the same under any
                                    // culture.
                                    lPayments.Add("<tr>," + 
                                                  (pDebtor.PaymentAllocations[j].mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? pDebtor.PaymentAllocations[j].mDate.ToString("dd-MMM-yy") : "") + ",," +
                                                  pDebtor.PaymentAllocations[j].mDescription + "," + pDebtor.PaymentAllocations[j].mAmount.ToString("0.00", CultureInfo.InvariantCulture) + "," + lCumulative.ToString("0.00", CultureInfo.InvariantCulture) + ",</tr>");
                                }
                            }
                        }

                        if (lPayments.Count > 0)
                        {
                            for (int j = 0; j < lPayments.Count; j++)
                            {
                                string[] lParts = lPayments[j].Split(',');
                                // Rebuilds the seven parts from both ends, so commas in the
                                // description survive. For example, "<tr>,01-Jan-20,,Cash, ref
                                // 7,40.00,100.00,</tr>" splits into 8 pieces. Pieces 3 to 4 are
                                // joined back into "Cash, ref 7" (count 8-6=2), and the amount and
                                // total are the third and second from the end.
                                string[] lPaymentItem = { lParts[0], lParts[1], lParts[2], string.Join(",", lParts, 3, lParts.Length - 6), lParts[lParts.Length - 3], lParts[lParts.Length - 2], lParts[lParts.Length - 1] };
                                // Days old for an allocation row is counted from the invoice date,
                                // not from the allocation's own date.
                                DateTime lInvoiceDate = lDInv.mDate;
                                DateTime lNow = DateTime.Now;
                                TimeSpan countDay = lNow.Subtract(lInvoiceDate);
                                sTable2 += lPaymentItem[0];
                                sTable2 += getTableData(lPaymentItem[1], true, "left");
                                sTable2 += getTableData(lPaymentItem[2], true, "center");
                                sTable2 += getTableData(lPaymentItem[3], true, "left");
                                sTable2 += getTableData(Decimal.Parse(lPaymentItem[4], CultureInfo.InvariantCulture).CurrenceyFormat(), true, "right");
                                sTable2 += getTableData(Decimal.Parse(lPaymentItem[5], CultureInfo.InvariantCulture).CurrenceyFormat(), true, "right");
                                sTable2 += getTableData(countDay.Days.ToString(), true, "right");
                                sTable2 += lPaymentItem[6];
                            }
                        }

                        // The balance adds the invoice's stored balance field, not the amount
                        // shown in the row.
                        pBalance += lDInv.balance;
                    }
                }

                // From here on, lHasOpenInvoices only records whether the current section's
                // heading row has been written yet. It is reset before each section so that each
                // heading appears at most once.
                lHasOpenInvoices = false;
                if (pDebtor.DebtorPayments != null || pDebtor.DebtorExpenses != null)
				{
					if (pDebtor.DebtorPayments != null)
					{
                        // A row of five empty cells separates this section from the invoices. It
                        // is added only when there is an invoice array, even if every invoice in
                        // it was filtered out.
                        if (pDebtor.DebtorInvoices != null)
                        {
                            sTable2 += "<tr>";
                            sTable2 += "<td></td>";
                            sTable2 += "<td></td>";
                            sTable2 += "<td></td>";
                            sTable2 += "<td></td>";
                            sTable2 += "<td></td>";
                            sTable2 += "</tr>";
                        }
						for(int i = 0; i < pDebtor.DebtorPayments.Length; i++)
						{
							Structs.DebtorTrans lPayment = pDebtor.DebtorPayments[i];
							lPaymentAmount = 0;
							// Adds up every allocation made from this payment across all invoices,
							// to find how much of it is still unallocated.
							if (pDebtor.PaymentAllocations != null)
							{
								for (int j = 0; j < pDebtor.PaymentAllocations.Length; j++)
								{
									if (pDebtor.PaymentAllocations[j].mTransactionID == lPayment.mTransactionID) {
										lPaymentAmount += pDebtor.PaymentAllocations[j].mAmount;
									}
								}
							}

							// A payment whose allocations exactly equal its amount is left off
							// this section. A partly allocated one is shown with only the
							// remaining part. For example, 100 with 60 allocated shows 40.
							if (lPaymentAmount == lPayment.mAmount) continue;

							if (mayNotShow(lPayment.mDate, pStartDate, pEndDate, pStatementType)) continue;

							// The heading row is written only when the first payment passes both
							// filters, so a section with no qualifying payments gets no heading.
							if (!lHasOpenInvoices ) {
								lHasOpenInvoices = true;
								sTable2 += "<tr>";
								sTable2 += getTableData("Unallocated Payments", true, "left");
								sTable2 += "</tr>";
							}

                            lCumulative += lPayment.mAmount - lPaymentAmount;

							sTable2 += "<tr>";
							sTable2 += getTableData(lPayment.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lPayment.mDate.ToString("dd-MMM-yy") : "", true, "left");
							sTable2 += getTableData("", true, "center");
							sTable2 += getTableData(lPayment.mDescription, true, "left");
							sTable2 += getTableData((lPayment.mAmount - lPaymentAmount).CurrenceyFormat(), true, "right");
							sTable2 += getTableData(lCumulative.CurrenceyFormat(), true, "right");
							sTable2 += "</tr>";

							// The unallocated remainder counts toward both the balance and the
							// unallocated total.
							pBalance += lPayment.mAmount - lPaymentAmount;
                            pUnAllocated += lPayment.mAmount - lPaymentAmount;
						}
					}
                    lHasOpenInvoices = false;
					if (pDebtor.DebtorExpenses != null)
					{
                        // Unlike the payment separator, this empty row is added whenever there is
                        // an expense array at all.
                        sTable2 += "<tr>";
                        sTable2 += "<td></td>";
                        sTable2 += "<td></td>";
                        sTable2 += "<td></td>";
                        sTable2 += "<td></td>";
                        sTable2 += "<td></td>";
                        sTable2 += "</tr>";
						for (int i = 0; i < pDebtor.DebtorExpenses.Length; i++)
						{
							Structs.DebtorTrans lExpense = pDebtor.DebtorExpenses[i];

                            Decimal lExpenseAmount = 0;
							if (pDebtor.PaymentAllocations != null)
							{
								for (int j = 0; j < pDebtor.PaymentAllocations.Length; j++)
								{
									if (pDebtor.PaymentAllocations[j].mTransactionID == lExpense.mTransactionID) {
										lExpenseAmount += pDebtor.PaymentAllocations[j].mAmount;
									}
								}
							}

							// An expense is skipped when it is fully allocated, and it is also
							// skipped by the date filter. Only the remaining part is added to the
							// totals below.
							if (lExpenseAmount == lExpense.mAmount) continue;

							if (mayNotShow(lExpense.mDate, pStartDate, pEndDate, pStatementType)) continue;

							if (lHasOpenInvoices == false) {
								lHasOpenInvoices = true;
								sTable2 += "<tr>";
								sTable2 += getTableData("Uninvoiced Expenses", true, "left");
								sTable2 += "</tr>";
							}

                            // The running total grows by the unallocated part only. For example,
                            // an expense of 50 with 20 allocated adds 30 to the total.
                            lCumulative += lExpense.mAmount - lExpenseAmount;

							sTable2 += "<tr>";
							sTable2 += getTableData(lExpense.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lExpense.mDate.ToString("dd-MMM-yy") : "", true, "left");
							sTable2 += getTableData("", true, "center");
							sTable2 += getTableData(lExpense.mDescription, true, "left");
							sTable2 += getTableData((lExpense.mAmount - lExpenseAmount).CurrenceyFormat(), true, "right");
                            sTable2 += getTableData(lCumulative.CurrenceyFormat(), true, "right");
							sTable2 += "</tr>";

							pBalance += lExpense.mAmount - lExpenseAmount;
                            pUnAllocated += lExpense.mAmount - lExpenseAmount;
                        }
                    }
				}

                // The section showing which invoice each payment and expense went to, and the
                // commission section, are only added for statement types other than Current.
                if(pStatementType != BrameviaHTMLDoc.StatementType.Current)
                {
                    lHasOpenInvoices = false;
                    if(pDebtor.DebtorInvoices != null)
                    {
                        // These invoices are not passed through the balance, ID or invoice-date
                        // filters used in the first loop. Payments and expenses are filtered by
                        // their own dates.
                        for (int i= 0; i < pDebtor.DebtorInvoices.Length; i++)
                        {
                            Structs.DebtorInvoice lDInv = pDebtor.DebtorInvoices[i];
                            // lInvoiceAdded makes the invoice's own row appear once, above the
                            // first payment or expense allocated to it. It stays set while this
                            // invoice's expenses are processed as well.
                            bool lInvoiceAdded = false;

							if (pDebtor.DebtorPayments != null)
							{
								for (int j = 0; j < pDebtor.DebtorPayments.Length; j++)
								{
									Structs.DebtorTrans lDPay = pDebtor.DebtorPayments[j];

                                    // Here only allocations that match both this payment and this
                                    // invoice are summed. For example, a payment of 100 split
                                    // 60/40 across two invoices gives 60 for the first invoice and
                                    // 40 for the second.
                                    lPaymentAmount = 0;
									if (pDebtor.PaymentAllocations != null)
									{
										for (int k = 0; k < pDebtor.PaymentAllocations.Length; k++)
										{
											if (pDebtor.PaymentAllocations[k].mTransactionID == lDPay.mTransactionID && lDInv.mInvoiceID == pDebtor.PaymentAllocations[k].mInvoiceID) {
												
												lPaymentAmount += pDebtor.PaymentAllocations[k].mAmount;
											}
										}
									}

									// Payments with nothing allocated to this invoice are left
									// out. The date check comes after that.
									if (lPaymentAmount == 0) continue;

									if (mayNotShow(lDPay.mDate, pStartDate, pEndDate, pStatementType)) continue;

									if (lHasOpenInvoices == false)
									{
										lHasOpenInvoices = true;
										sTable2 += "<tr>";
										sTable2 += getTableData("Invoices with allocated Payments or Expenses", true, "left");
										sTable2 += "</tr>";
									}

									// lInvoicesAdded keeps a list of the invoices shown in this
									// section, with no repeats. It is not read anywhere else in
									// this method.
									if (lInvoicesAdded.Contains(lDInv.mInvoiceID) == false) {
										lInvoicesAdded.Add(lDInv.mInvoiceID);
									}

									if (lInvoiceAdded == false)
									{
										lInvoiceAdded = true;
										sTable2 += "<tr>";
										sTable2 += getTableData(lDInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lDInv.mDate.ToString("dd-MMM-yy") : "", true, "left");
										sTable2 += getTableData(lDInv.mInvoiceID.ToString(), true, "center");
										sTable2 += getTableData((lDInv.mDescription + (string.IsNullOrEmpty(lDInv.mVoucher)?"":" (" + lDInv.mVoucher + ")")), true, "left");
										// This row shows the invoice's full total with an empty
										// fifth cell. Rows in this section do not change the
										// running total or the balance.
										sTable2 += getTableData(lDInv.mTotal.CurrenceyFormat(), true, "right");
										sTable2 += getTableData("", true, "right");
										sTable2 += "</tr>";
									}
									sTable2 += "<tr>";
									sTable2 += getTableData(lDPay.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lDPay.mDate.ToString("dd-MMM-yy") : "", true, "left");
									sTable2 += getTableData("", true, "center");
									sTable2 += getTableData(lDPay.mDescription, true, "left");
									// The payment row shows the full payment amount. The lines
									// after it show how much of it went to this invoice.
									sTable2 += getTableData(lDPay.mAmount.CurrenceyFormat(), true, "right");
									sTable2 += getTableData("", true, "right");
									sTable2 += "</tr>";

                                    if (pDebtor.PaymentAllocations != null)
                                    {
                                        for (int k = 0; k < pDebtor.PaymentAllocations.Length; k++)
                                        {
                                            Structs.DebtorTrans lPayAlloc = pDebtor.PaymentAllocations[k];
                                            if (lPayAlloc.mTransactionID == lDPay.mTransactionID && lDInv.mInvoiceID == lPayAlloc.mInvoiceID)
                                            {
                                                sTable2 += "<tr>";
                                                sTable2 += getTableData("", true, "left");
                                                sTable2 += getTableData("", true, "center");
                                                sTable2 += getTableData("Allocated to Invoice " + lPayAlloc.mInvoiceID.ToString(), true, "left");
                                                // Allocated amounts are shown with their sign
                                                // flipped. For example, an allocation of 60 is shown
                                                // as -60 under the payment that funded it.
                                                sTable2 += getTableData((lPayAlloc.mAmount * -1).CurrenceyFormat(), true, "right");
                                                sTable2 += getTableData("", true, "right");
                                                sTable2 += "</tr>";
                                            }
                                        }
                                    }
								}
							}

							// Expenses go through the same matching as payments. They run after
							// all of this invoice's payments, so each invoice's payments come
							// before its expenses.
							if (pDebtor.DebtorExpenses != null)
							{
								for (int j = 0; j < pDebtor.DebtorExpenses.Length; j++)
								{
									Structs.DebtorTrans lExpe = pDebtor.DebtorExpenses[j];

                                    Decimal lExpenseAmount = 0;
									if (pDebtor.PaymentAllocations != null)
									{
										for (int k = 0; k < pDebtor.PaymentAllocations.Length; k++)
										{
											if (pDebtor.PaymentAllocations[k].mTransactionID == lExpe.mTransactionID && lDInv.mInvoiceID == pDebtor.PaymentAllocations[k].mInvoiceID) {
												lExpenseAmount += pDebtor.PaymentAllocations[k].mAmount;
											}
										}
									}

									// Expenses with no allocation to this invoice are skipped,
									// before the date filter is checked.
									if (lExpenseAmount == 0) continue;

									if (mayNotShow(lExpe.mDate, pStartDate, pEndDate, pStatementType)) continue;

									if (lHasOpenInvoices == false)
									{
										lHasOpenInvoices = true;
										sTable2 += "<tr>";
										sTable2 += getTableData("Invoices with allocated Payments or Expenses", true, "left");
										sTable2 += "</tr>";
									}

									if (lInvoicesAdded.Contains(lDInv.mInvoiceID) == false) {
										lInvoicesAdded.Add(lDInv.mInvoiceID);
									}

									if (lInvoiceAdded == false)
									{
										lInvoiceAdded = true;
										sTable2 += "<tr>";
										sTable2 += getTableData(lDInv.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lDInv.mDate.ToString("dd-MMM-yy") : "", true, "left");
										sTable2 += getTableData(lDInv.mInvoiceID.ToString(), true, "center");
										sTable2 += getTableData((lDInv.mDescription + (string.IsNullOrEmpty(lDInv.mVoucher)?"":" (" + lDInv.mVoucher + ")")), true, "left");
										sTable2 += getTableData(lDInv.mTotal.CurrenceyFormat(), true, "right");
										sTable2 += getTableData("", true, "right");
										sTable2 += "</tr>";
									}
									sTable2 += "<tr>";
									sTable2 += getTableData(lExpe.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lExpe.mDate.ToString("dd-MMM-yy") : "", true, "left");
									sTable2 += getTableData("", true, "center");
									sTable2 += getTableData(lExpe.mDescription, true, "left");
									sTable2 += getTableData(lExpe.mAmount.CurrenceyFormat(), true, "right");
									sTable2 += getTableData("", true, "right");
									sTable2 += "</tr>";

                                    if (pDebtor.PaymentAllocations != null)
                                    {
                                        for (int k = 0; k < pDebtor.PaymentAllocations.Length; k++)
                                        {
                                            Structs.DebtorTrans lPayAlloc = pDebtor.PaymentAllocations[k];
                                            if (lPayAlloc.mTransactionID == lExpe.mTransactionID && lDInv.mInvoiceID == lPayAlloc.mInvoiceID)
                                            {
                                                sTable2 += "<tr>";
                                                sTable2 += getTableData("", true, "left");
                                                sTable2 += getTableData("", true, "center");
                                                sTable2 += getTableData("Allocated to Invoice " + lPayAlloc.mInvoiceID.ToString(), true, "left");
                                                sTable2 += getTableData((lPayAlloc.mAmount * -1).CurrenceyFormat(), true, "right");
                                                sTable2 += getTableData("", true, "right");
                                                sTable2 += "</tr>";
                                            }
                                        }
                                    }
								}
							}
						}
					}
                    // The commission section gets its own heading flag, so its heading appears
                    // once, above the first paid commission that passes the filter.
                    lHasOpenInvoices = false;
                    if(pDebtor.DebtorCommisionsPaid != null)
                    {
                        for (int i = 0; i < pDebtor.DebtorCommisionsPaid.Length; i++)
                        {
                            Structs.DebtorCommTrans lCPaid = pDebtor.DebtorCommisionsPaid[i];
                            // Only commissions marked as paid are listed. The date filter uses the
                            // paid date, but the row shows mDate.
                            if (lCPaid.mIsPaid == false) continue;
                            if (mayNotShow(lCPaid.mDatePaid, pStartDate, pEndDate, pStatementType)) continue;

							if (lHasOpenInvoices == false ) {
								lHasOpenInvoices = true;
								sTable2 += "<tr>";
								sTable2 += getTableData("Commission Transactions Paid", true, "left");
								sTable2 += "</tr>";
							}
                                sTable2 += "<tr>";
                            sTable2 += getTableData(lCPaid.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? lCPaid.mDate.ToString("dd-MMM-yy") : "", true, "left");
                            sTable2 += getTableData("", true, "center");
                            sTable2 += getTableData(lCPaid.mDescription, true, "left");
                            sTable2 += getTableData(lCPaid.mAmount.CurrenceyFormat(), true, "right");
                            // The fifth cell is left empty, so commissions do not add to the
                            // running total or the balance.
                            sTable2 += getTableData("", true, "left");
							sTable2 += "</tr>";
						}
					}
				}
				// Both closing tags are written inside the non-null debtor block.
				sTable2 += "</tbody>";

                sTable2 += "</table>";
			}
			return sTable2;
		}
		/// <summary>
		/// Hides an amount only on Current statements, and only when it rounds to zero at two
		/// decimal places. Decimal.Round defaults to banker's rounding, so 0.005 becomes 0.00 and
		/// is hidden, while 0.015 becomes 0.02 and is shown.
		/// </summary>
		private bool mayNotShow(Decimal pAmount, BrameviaHTMLDoc.StatementType pStatementType)
        {
            return (pStatementType == BrameviaHTMLDoc.StatementType.Current) && (System.Decimal.Round(pAmount, 2) == 0);
        }
        /// <summary>
        /// Returns true when a row dated pDate should be left off. Custom statements keep only
        /// dates within the inclusive start-to-end range, compared by date only. Current statements
        /// drop dates after today. Any other type keeps every date.
        /// </summary>
        public bool mayNotShow(
			System.DateTime pDate, 
			System.DateTime pStartDate, 
			System.DateTime pEndDate, 
			BrameviaHTMLDoc.StatementType pStatementType)
		{
			if (pStatementType == BrameviaHTMLDoc.StatementType.Custom) {
				if (pDate.Date > pEndDate.Date || pDate.Date < pStartDate.Date) return true;
			} else if (pStatementType == BrameviaHTMLDoc.StatementType.Current) {
				// A date-only value is compared with the current date and time. Today's date, at
				// midnight, is therefore never later than now, while any date from tomorrow on is
				// hidden.
				if (pDate.Date > DateTime.Now) return true;
			}
			return false;
		}
		/// <summary>
		/// Builds a reference label from the type, an optional folio number and the active venue's
		/// ID, with the current time in HHmmss added straight after the ID with no separator. For
		/// example, type "Pay", reservation 12, venue 5 at 14:03:09 gives "Pay - Folio 12 -
		/// 5140309".
		/// </summary>
		private string getReference(string pType, int pReservationID)
        {
            // The folio part is added only for reservation IDs above zero. Zero or a negative
            // value falls through to the shorter form.
            if (pReservationID > 0)
            {
                return pType + " - Folio " + pReservationID + " - " + mActiveVenue.VenueID + DateTime.Now.ToString("HHmmss");
            }
            return pType + " - " + mActiveVenue.VenueID + DateTime.Now.ToString("HHmmss");
        }

        /// <summary>
        /// Wraps pValue in a td cell with fixed font and wrapping styles. The alignment is
        /// lowercased into text-align, and colspan defaults to 1. pValue is added as it is, so any
        /// markup in it becomes part of the table. pShowBorder is not used.
        /// </summary>
        private string getTableData(string pValue, bool pShowBorder, string pAlign, int colspan = 1)
        {
            string lText;
            lText = ("<td colspan=\"" + colspan.ToString() + "\" style=\"vertical-align:top; font-family: Arial, Helvetica, sans-serif; word-wrap: break-all; white-space: normal; text-align:" + pAlign.ToLower() + ";\">");
            lText = lText + pValue;
            lText = lText + "</td>";
            return lText;
        }

        /// <summary>
        /// Gives the same cell markup as getTableData, except that colspan defaults to 2, so one
        /// cell covers two columns unless another count is passed.
        /// </summary>
        private string getTableData2(string pValue, bool pShowBorder, string pAlign, int colspan = 2)
        {
			string lText;
			lText = ("<td colspan=\"" + colspan.ToString() + "\" style=\"vertical-align:top; font-family: Arial, Helvetica, sans-serif; word-wrap: break-all; white-space: normal; text-align:" + pAlign.ToLower() + ";\">");
			lText = lText + pValue;
			lText = lText + "</td>";
			return lText;
		}
    }
}
