/*
 * Fills a Word statement template by walking the active document's bookmarks and writing text at
 * two of them: tab-separated column titles at "Heading" and the debtor's transaction lines at
 * "Details". Every row is built from repeated Selection.InsertAfter calls, and Word widens the
 * selection to cover each insert, so text lands in call order. The details come in a fixed order:
 * invoices with their allocations, unallocated payments, then uninvoiced expenses. For statement
 * types other than Current, two more sections follow: invoices with their allocated payments or
 * expenses, then paid commission. A running balance carries through the first three sections only,
 * and the mayNotShow overloads drop rows by date range and statement type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using System.Data.SqlTypes;

namespace DorraVan
{
	public partial class BookmarkClass
	{

		/// <summary>
		/// Writes into whatever document is active in pWordApp and returns that same application
		/// object. pBalance and pUnAllocated are value parameters, so their incoming values are
		/// replaced with zero below and the sums built into them exist only within this call.
		/// pDebtor's PaymentAllocations list links transaction IDs to invoice IDs, and every
		/// details section reads it to match payments and expenses to invoices. pStartDate and
		/// pEndDate are used only by the mayNotShow date checks.
		/// </summary>
		public ApplicationClass LoadStatementBookMarks(ApplicationClass pWordApp, decimal pBalance,decimal pUnAllocated,BrameviaDebtor pDebtor,SulWordStatementClass.StatementType pStatementType, DateTime pStartDate, DateTime pEndDate)
		{
			pBalance = 0;
			pUnAllocated = 0;
			// Scratch total reused by the payment, expense and allocation loops; each loop resets
			// it to zero per transaction before summing that transaction's allocations.
			decimal lAmountPaid = 0;

			// Bookmarks named anything other than Heading or Details match no case and are left
			// untouched, so a document with neither bookmark comes back unchanged.
			foreach (Bookmark rBook in pWordApp.ActiveDocument.Bookmarks)
			{
				// Names are compared exactly, case included.
				switch (rBook.Name) 
				{
					case "Heading":
						#region Print the Financial Statement Header data into the Letter

						//Set up selection zone to the data location
						rBook.Select();

						// Columns are split by tab characters (char 9) so the template's tab stops
						// align them; five titles with four tabs, the last title having no
						// trailing tab.
						pWordApp.Selection.InsertAfter("Date");
						pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

						pWordApp.Selection.InsertAfter("Invoice #");
						pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

						pWordApp.Selection.InsertAfter("Description");
						pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

						pWordApp.Selection.InsertAfter("Amount");
						pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());

						pWordApp.Selection.InsertAfter("Balance");

						#endregion

						break;
					case "Details":
						// The bookmark is selected before the debtor check, so with a null debtor
						// the selection moves here but nothing is written.
						rBook.Select();
						#region Print the Financial Statement Details into the cell

						if (pDebtor != null)
						{
							// Collects each invoice ID that shows up in the allocation section;
							// the Contains check before Add keeps every ID in it once.
							List<int> arInvoiceList = new List<int>();
							// Running balance for the invoice, unallocated payment and uninvoiced
							// expense sections; each row prints its value after that row's amount
							// has been added. The allocation and commission sections leave it
							// unchanged.
							decimal lInvoccedPaidBalance = 0;

							if ((pDebtor.DebtorInvoices != null))
							{
								// Do Invoices
								for (int I = 0; I < pDebtor.DebtorInvoices.Count; I++)
								{
									#region Do The Invoices

									DebtorInvoice rInv = pDebtor.DebtorInvoices[I];

									// An account statement here means a positive AccountID with a
									// ReservationID of zero or less; only for those is the
									// invoice's balance passed to mayNotShow, so other debtors
									// keep every invoice regardless of balance.
									if (pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0 && mayNotShow(rInv.balance, pStatementType))
										continue;

									// Date filter applied in every section: invoices, payments and
									// expenses by their own date, commission by its paid date.
									if (mayNotShow(rInv.mDate, pStartDate, pEndDate, pStatementType))
										continue;

									// Invoices with an ID of zero or less print nothing and add
									// nothing to pBalance. For the rest, pBalance later grows by
									// the invoice's own balance field, not by the amount printed
									// here.
									if (rInv.mInvoiceID > 0)
									{
										// Sum of every allocation against this invoice, from any
										// payment or expense; stays 0 when PaymentAllocations is
										// null or holds none for it.
										decimal lInvoicePaid = 0;
										if (pDebtor.PaymentAllocations != null)
										{
											foreach (DebtorTrans rTrans in pDebtor.PaymentAllocations)
											{
												if (rTrans.mInvoiceID != rInv.mInvoiceID)
													continue;

												lInvoicePaid = lInvoicePaid + rTrans.mAmount;
											}
										}

										// Account statements print the total less allocations;
										// other debtors print the full total. Example: a 500.00
										// invoice with one 200.00 allocation prints 300.00 on an
										// account statement and 500.00 otherwise.
										decimal lInvoiceBalance = rInv.mTotal;

										//Take off invoice Payments for account statements
										if (pDebtor.AccountID > 0 && pDebtor.ReservationID <= 0)
										{
											lInvoiceBalance = lInvoiceBalance - lInvoicePaid;
										}

										// The allocation rows below add each allocation back. From
										// a running 0.00, the example above shows 300.00 then
										// 500.00 on an account statement, and 500.00 then 700.00
										// for another debtor.
										lInvoccedPaidBalance = lInvoccedPaidBalance + lInvoiceBalance;

										//Invoice Number
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										// Each invoice opens with a paragraph mark (char 13), a
										// title line naming the invoice and another paragraph
										// mark, then its detail row.
										pWordApp.Selection.InsertAfter("Invoice " + rInv.mInvoiceID);
										// Any date equal to SqlDateTime.MinValue prints as an
										// empty cell, in this row and every other; other dates use
										// the dd MMMM yy pattern with the current culture's month
										// names, such as 05 March 24.
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										//Date
										pWordApp.Selection.InsertAfter((rInv.mDate != SqlDateTime.MinValue.Value) ? (rInv.mDate.ToString("dd MMMM yy")) : (""));
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Invoice Number
										pWordApp.Selection.InsertAfter(rInv.mInvoiceID.ToString().PadRight(8, ' '));
										// The description cell that follows gets the voucher in
										// parentheses only when mVoucher is not null or empty, for
										// example a description followed by " (V12)".
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Invoice Description
										pWordApp.Selection.InsertAfter(rInv.mDescription + ((string.IsNullOrEmpty(rInv.mVoucher)) ? ("") : (" (" + rInv.mVoucher + ")")));
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Invoice Amount
										pWordApp.Selection.InsertAfter(lInvoiceBalance.ToString("0.00"));
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Invoice Balance
										pWordApp.Selection.InsertAfter(lInvoccedPaidBalance.ToString("0.00"));
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

										// Invoice Allocations
										if (pDebtor.PaymentAllocations != null)
										{
											// Lists each allocation against this invoice under it,
											// in PaymentAllocations order; the number cell is
											// eight spaces wide to line up with the padded invoice
											// number.
											foreach (DebtorTrans rT in pDebtor.PaymentAllocations)
											{
												if (rT.mInvoiceID != rInv.mInvoiceID)
													continue;

												// The allocation amount is added as stored, so its
												// sign decides whether the running balance goes up
												// or down.
												lInvoccedPaidBalance = lInvoccedPaidBalance + rT.mAmount;

												//Payment Date
												pWordApp.Selection.InsertAfter((rT.mDate != SqlDateTime.MinValue.Value) ? (rT.mDate.ToString("dd MMMM yy")) : (""));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Payment Number
												pWordApp.Selection.InsertAfter("".PadRight(8, ' '));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Payment Description
												pWordApp.Selection.InsertAfter(rT.mDescription);
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												// Allocation Amount
												pWordApp.Selection.InsertAfter(rT.mAmount.ToString("0.00"));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Invoice Balance
												pWordApp.Selection.InsertAfter(lInvoccedPaidBalance.ToString("0.00"));
												pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
											}
										}

										// Add the invoice balance to the balance
										pBalance = pBalance + rInv.balance;
									}
									#endregion
								}
							}

							// Do Payments
							bool lHeadingPrinted = false;
							// The heading flag lets each section print its heading only before its
							// first shown row; a section where every row is skipped prints no
							// heading at all.
							if ((pDebtor.DebtorPayments != null))
							{
								for (int I = 0; I < pDebtor.DebtorPayments.Count; I++)
								{
									#region Payment Details

									// Check for unallocated Payments
									lAmountPaid = 0;
									DebtorTrans rSTrans = pDebtor.DebtorPayments[I];
									if (pDebtor.PaymentAllocations != null)
									{
										// Sums what has been allocated out of this payment, found
										// by transaction ID, across all invoices.
										for (int J = 0; J < pDebtor.PaymentAllocations.Count; J++)
										{
											if (pDebtor.PaymentAllocations[J].mTransactionID == rSTrans.mTransactionID) 
											{
												lAmountPaid = lAmountPaid + pDebtor.PaymentAllocations[J].mAmount;
											}
										}
									}

									// A payment whose allocations add up exactly to its amount is
									// skipped here; any difference, above or below, keeps it.
									// Example: a 500.00 payment with 500.00 allocated drops out,
									// while 300.00 allocated leaves 200.00 to show.
									if (lAmountPaid == rSTrans.mAmount)
										continue;

									// The date check is separate from the allocation check, so a
									// partly allocated payment outside the range is still dropped.
									if (mayNotShow(rSTrans.mDate, pStartDate, pEndDate, pStatementType))
										continue;

									if (lHeadingPrinted == false)
									{
										lHeadingPrinted = true;

										// Heading written once, just before the first unallocated
										// payment that passes both checks.
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString() );
										pWordApp.Selection.InsertAfter("Unallocated Payments");
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
									}
									
									// The running balance takes only the unallocated part of the
									// payment, which is also the amount the row shows. For example,
									// a running 1000.00 before a 500.00 payment with 300.00
									// allocated moves to 1200.00, and prints 1200.00 as the
									// balance and 200.00 as the amount.
									lInvoccedPaidBalance = lInvoccedPaidBalance + (rSTrans.mAmount - lAmountPaid);
									//Payment Date
									pWordApp.Selection.InsertAfter((rSTrans.mDate != SqlDateTime.MinValue.Value) ? (rSTrans.mDate.ToString("dd MMMM yy")) : (""));
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Payment Number
									pWordApp.Selection.InsertAfter("");
									// Two tabs follow the empty number cell here, one more than in
									// invoice rows, so the description begins a tab stop further
									// right.
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Payment Description
									pWordApp.Selection.InsertAfter(rSTrans.mDescription);
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									// Payment Amount
									pWordApp.Selection.InsertAfter((rSTrans.mAmount - lAmountPaid).ToString("0.00"));
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Invoice Balance
									pWordApp.Selection.InsertAfter(lInvoccedPaidBalance.ToString("0.00"));
									pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

									// Add to unallocated balance to see how much if any
									pBalance = pBalance + (rSTrans.mAmount - lAmountPaid);
									// pBalance, on the line above, and pUnAllocated both take the
									// remainder, so after this loop pBalance holds the summed
									// invoice balances plus unallocated payments. A 200.00
									// remainder raises each by 200.00.
									pUnAllocated = pUnAllocated + (rSTrans.mAmount - lAmountPaid);

									#endregion
								}
							}

							// Do Expenses last  
							lHeadingPrinted = false;
							// The heading flag was reset just above, so expenses get their own
							// heading even if the payment loop printed one.
							if ((pDebtor.DebtorExpenses != null))
							{
								for (int I = 0; I < pDebtor.DebtorExpenses.Count; I++)
								{
									#region Expense Details

									// Check for unallocated Payments
									lAmountPaid = 0;
									// Expenses are matched to allocations by transaction ID
									// exactly as payments are, and a fully allocated expense is
									// skipped here.
									DebtorTrans rExp = pDebtor.DebtorExpenses[I];
									if (pDebtor.PaymentAllocations != null)
									{
										for (int J = 0; J < pDebtor.PaymentAllocations.Count; J++)
										{
											if (pDebtor.PaymentAllocations[J].mTransactionID == rExp.mTransactionID)
											{
												lAmountPaid = lAmountPaid + pDebtor.PaymentAllocations[J].mAmount;
											}
										}
									}

									// Equality with the expense amount is the only skip condition;
									// an expense with nothing allocated shows its full amount.
									if (lAmountPaid == rExp.mAmount)
										continue;

									if (mayNotShow(rExp.mDate, pStartDate, pEndDate, pStatementType))
										continue;

									if (lHeadingPrinted == false)
									{
										lHeadingPrinted = true;

										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										// Written once, just before the first expense row that
										// passes both checks.
										pWordApp.Selection.InsertAfter("Uninvoiced Expenses");
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
									}

									// As with payments, only the net figure goes into the running
									// balance, and the row prints the net figure.
									lInvoccedPaidBalance = lInvoccedPaidBalance + (rExp.mAmount - lAmountPaid);
									//Expense Date
									pWordApp.Selection.InsertAfter((rExp.mDate != SqlDateTime.MinValue.Value) ? (rExp.mDate.ToString("dd MMMM yy")) : (""));
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Expense Number
									pWordApp.Selection.InsertAfter("");
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Expense Description
									pWordApp.Selection.InsertAfter(rExp.mDescription);
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									// Expense Amount
									pWordApp.Selection.InsertAfter((rExp.mAmount - lAmountPaid).ToString("0.00"));
									pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
									//Invoice Balance
									pWordApp.Selection.InsertAfter(lInvoccedPaidBalance.ToString("0.00"));
									pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

									// Add to unallocated balance to see how much if any
									pBalance = pBalance + (rExp.mAmount - lAmountPaid);
									// Expense remainders go into the same two totals as
									// unallocated payments.
									pUnAllocated = pUnAllocated + (rExp.mAmount - lAmountPaid);

									#endregion
								}
							}

							// Show Invoice Only if using both types of receipt
							if(pStatementType != SulWordStatementClass.StatementType.Current)
							{
								#region Receipts Against Invoices

								// Reached only for statement types other than Current. The heading
								// flag is reset once here, not per invoice or per loop, so a
								// single heading serves the payment and expense loops of every
								// invoice.
								lHeadingPrinted = false;
								// Do Payment Allocations against Invoices
								if ((pDebtor.DebtorInvoices != null))
								{
									for (int I = 0; I < pDebtor.DebtorInvoices.Count; I++)
									{
										DebtorInvoice rInv = pDebtor.DebtorInvoices[I];
										// Per-invoice flag shared by the payment and expense
										// loops, so the invoice row is written once, just before
										// the first payment or expense linked to it.
										bool lInvPrinted = false;

										if ((pDebtor.DebtorPayments != null))
										{
											for (int J = 0; J < pDebtor.DebtorPayments.Count; J++)
											{
												#region Check Payments

												DebtorTrans rTrans = pDebtor.DebtorPayments[J];
												//Set up allocations
												lAmountPaid = 0;
												if (pDebtor.PaymentAllocations != null)
												{
													for (int K = 0; K < pDebtor.PaymentAllocations.Count; K++)
													{
														// Unlike the earlier sections, only allocations that
														// link this payment to this invoice are summed. A
														// zero sum, from no link or links that cancel out,
														// skips the payment for this invoice, and a payment
														// split over two invoices appears under each.
														if (pDebtor.PaymentAllocations[K].mTransactionID == rTrans.mTransactionID &&
															rInv.mInvoiceID == pDebtor.PaymentAllocations[K].mInvoiceID)
														{
															lAmountPaid = lAmountPaid + pDebtor.PaymentAllocations[K].mAmount;
														}
													}
												}

												if (lAmountPaid == 0)
													continue;


												if (mayNotShow(rTrans.mDate, pStartDate, pEndDate, pStatementType))
													continue;

												if (lHeadingPrinted == false)
												{
													lHeadingPrinted = true;

													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
													pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
												}

												// Records the invoice once it has at least one
												// linked payment; repeat matches leave the list
												// unchanged.
												if (arInvoiceList.Contains(rInv.mInvoiceID) == false)
													arInvoiceList.Add(rInv.mInvoiceID);


												if (lInvPrinted == false)
												{
													// The invoice row here shows the full mTotal with an
													// empty balance cell, whatever the statement type.
													lInvPrinted = true;

													//Invoice Date
													pWordApp.Selection.InsertAfter((rInv.mDate != SqlDateTime.MinValue.Value) ? (rInv.mDate.ToString("dd MMMM yy")) : (""));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Number
													pWordApp.Selection.InsertAfter(rInv.mInvoiceID.ToString().PadRight(8, ' '));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Description
													pWordApp.Selection.InsertAfter(rInv.mDescription + ((string.IsNullOrEmpty(rInv.mVoucher)) ? ("") : (" (" + rInv.mVoucher + ")")));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Amount
													pWordApp.Selection.InsertAfter((rInv.mTotal).ToString("0.00"));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Balance
													pWordApp.Selection.InsertAfter("");
													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
												}

												//Payment Date
												pWordApp.Selection.InsertAfter((rTrans.mDate != SqlDateTime.MinValue.Value) ? (rTrans.mDate.ToString("dd MMMM yy")) : (""));
												// The payment row prints the whole payment amount,
												// not just the part allocated to this invoice; the
												// allocation lines under it show that part.
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Payment Number
												pWordApp.Selection.InsertAfter("");
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Payment Description
												pWordApp.Selection.InsertAfter(rTrans.mDescription);
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Payment Amount
												pWordApp.Selection.InsertAfter((rTrans.mAmount).ToString("0.00"));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Invoice Balance
												pWordApp.Selection.InsertAfter("");
												pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

												// Invoice Allocations
												if (pDebtor.PaymentAllocations != null)
												{
													for (int K = 0; K < pDebtor.PaymentAllocations.Count; K++)
													{
														#region Do The Payment Allocations

														DebtorTrans rAlloc = pDebtor.PaymentAllocations[K];

														// Only For this Invoice
														if (rAlloc.mTransactionID != rTrans.mTransactionID)
															continue;
														// Both IDs must match, so these are exactly the
														// allocations summed above; several allocations
														// between the same payment and invoice each get
														// their own line.
														if (rInv.mInvoiceID != rAlloc.mInvoiceID)
															continue;

														//Payment Date
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Payment Number
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Allocated Invoice
														pWordApp.Selection.InsertAfter("Allocated to Invoice " + rAlloc.mInvoiceID);
														// Allocation amounts print negated, so a stored
														// 200.00 shows as -200.00; neither the running
														// balance nor the totals change here.
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														// Payment Amount
														pWordApp.Selection.InsertAfter((rAlloc.mAmount * -1).ToString("0.00"));
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Invoice Balance
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

														#endregion
													}
												}
												#endregion
											}
										}

										// Expenses linked to this invoice follow the same steps as
										// payments, after any payment lines for the invoice and
										// under the same invoice row.
										if (pDebtor.DebtorExpenses != null)
										{
											for (int J = 0; J < pDebtor.DebtorExpenses.Count; J++)
											{
												#region Check Expenses

												DebtorTrans rTrans = pDebtor.DebtorExpenses[J];
												//Set up allocations
												lAmountPaid = 0;
												if (pDebtor.PaymentAllocations != null)
												{
													for (int K = 0; K < pDebtor.PaymentAllocations.Count; K++)
													{
														if (pDebtor.PaymentAllocations[K].mTransactionID == rTrans.mTransactionID &&
															rInv.mInvoiceID == pDebtor.PaymentAllocations[K].mInvoiceID)
														{
															lAmountPaid = lAmountPaid + pDebtor.PaymentAllocations[K].mAmount;
														}
													}
												}

												// As with payments, only allocations tying this
												// expense to this invoice count, and a zero sum
												// skips it for this invoice.
												if (lAmountPaid == 0)
													continue;


												if (mayNotShow(rTrans.mDate, pStartDate, pEndDate, pStatementType))
													continue;

												if (lHeadingPrinted == false)
												{
													lHeadingPrinted = true;

													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
													// Same heading text and flag as the payment loop, so
													// it appears here only if no payment earlier printed
													// it.
													pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
												}

												if (arInvoiceList.Contains(rInv.mInvoiceID) == false)
													arInvoiceList.Add(rInv.mInvoiceID);
												
												
												if (lInvPrinted == false)
												{
													lInvPrinted = true;

													//Invoice Date
													pWordApp.Selection.InsertAfter((rInv.mDate != SqlDateTime.MinValue.Value) ? (rInv.mDate.ToString("dd MMMM yy")) : (""));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Number
													pWordApp.Selection.InsertAfter(rInv.mInvoiceID.ToString().PadRight(8, ' '));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Description
													pWordApp.Selection.InsertAfter(rInv.mDescription + ((string.IsNullOrEmpty(rInv.mVoucher)) ? ("") : (" (" + rInv.mVoucher + ")")));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Amount
													pWordApp.Selection.InsertAfter((rInv.mTotal).ToString("0.00"));
													pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
													//Invoice Balance
													pWordApp.Selection.InsertAfter("");
													pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
												}

												//Expense Date
												pWordApp.Selection.InsertAfter((rTrans.mDate != SqlDateTime.MinValue.Value) ? (rTrans.mDate.ToString("dd MMMM yy")) : (""));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Expense Number
												pWordApp.Selection.InsertAfter("");
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Expense Description
												pWordApp.Selection.InsertAfter(rTrans.mDescription);
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Expense Amount
												pWordApp.Selection.InsertAfter((rTrans.mAmount).ToString("0.00"));
												pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
												//Invoice Balance
												pWordApp.Selection.InsertAfter("");
												pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

												// Invoice Allocations
												if (pDebtor.PaymentAllocations != null)
												{
													for (int K = 0; K < pDebtor.PaymentAllocations.Count; K++)
													{
														#region Do The Payment Allocations

														DebtorTrans rAlloc = pDebtor.PaymentAllocations[K];

														// Only For this Invoice
														if (rAlloc.mTransactionID != rTrans.mTransactionID)
															continue;
														if (rInv.mInvoiceID != rAlloc.mInvoiceID)
															continue;

														//Payment Date
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Payment Number
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Allocated Invoice
														pWordApp.Selection.InsertAfter("Allocated to Invoice " + rAlloc.mInvoiceID);
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														// Payment Amount
														pWordApp.Selection.InsertAfter((rAlloc.mAmount * -1).ToString("0.00"));
														pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
														//Invoice Balance
														pWordApp.Selection.InsertAfter("");
														pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

														#endregion
													}
												}

												#endregion
											}
										}
									}
								}
								#endregion

								#region Available Commission for no Statements

								// Commission rows print only for entries marked paid whose paid
								// date passes the filter. They use their own heading flag and
								// leave every balance and total unchanged.
								bool lCommPrinted = false;
								if ((pDebtor.DebtorCommisionsPaid != null))
								{
									for (int I = 0; I < pDebtor.DebtorCommisionsPaid.Count; I++)
									{
										// Payments
										DebtorCommTrans rTrans = pDebtor.DebtorCommisionsPaid[I];

										if (rTrans.mIsPaid == false)
											continue;

										// Filtering uses mDatePaid, while the row below prints
										// mDate.
										if (mayNotShow(rTrans.mDatePaid, pStartDate, pEndDate, pStatementType))
											continue;

										if (lCommPrinted == false)
										{
											lCommPrinted = true;

											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString() );
											pWordApp.Selection.InsertAfter("Commission Transactions Paid");
											pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
										}

										//Payment Date
										pWordApp.Selection.InsertAfter((rTrans.mDate != SqlDateTime.MinValue.Value) ? (rTrans.mDate.ToString("dd MMMM yy")) : (""));
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Payment Number
										pWordApp.Selection.InsertAfter("");
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Payment Description
										pWordApp.Selection.InsertAfter(rTrans.mDescription);
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Commission Amount
										pWordApp.Selection.InsertAfter((rTrans.mAmount).ToString("0.00"));
										pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
										//Invoice Balance
										pWordApp.Selection.InsertAfter("");
										pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
									}
								}
								#endregion
							}
						}
					#endregion

					break;
				}
			}
			// Returns the same instance that was passed in; the result is the text written into
			// its active document.
			return pWordApp;
		}
	}
}
