/*
 * Fills the active Word document with a debtor statement. It writes tab-separated rows of
 * invoices, payments, expenses, allocations and paid commissions at two named bookmarks.
 * LoadStatementBookMarks walks every bookmark in the document: at "Heading" it writes the column
 * titles, and at "Details" it writes its sections in a fixed order, with each row first passed
 * through mayNotShow. A running Balance is carried from the invoice rows through the unallocated
 * payments and uninvoiced expenses. Meanwhile pBalance and pUnAllocated are rebuilt from zero.
 * When every bookmark has been handled, addHyperlinks receives the application, reservation,
 * pBalance and the account and contact IDs, and the same application object is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorraVan
{
    public partial class BookmarkClass
    {

        /// <summary>
        /// Reservation field of this partial class; LoadStatementBookMarks works from its pRes
        /// argument and does not read or write this field.
        /// </summary>
        private JalvaVel.LordaliaWCF.BrameviaReservation mRes;

        /// <summary>
        /// Writes statement text into pWordApp.ActiveDocument, so a document must already be open
        /// and active. pDebtor may be null, in which case the Details bookmark is selected but
        /// receives no text. The debtor's lists are each checked for null before use. pStartDate,
        /// pEndDate and pStatementType only reach mayNotShow and the Current check; they decide
        /// which rows appear, not how the rows are built.
        /// </summary>
        public Microsoft.Office.Interop.Word.Application LoadStatementBookMarks(Microsoft.Office.Interop.Word.Application pWordApp,
                                                                                                                  decimal pBalance, 
                                                                                                                  decimal pUnAllocated,
                                                                                                                  JalvaVel.LordaliaWCF.BrameviaDebtor pDebtor,
                                                                                                                  SulWordStatementClass.StatementType pStatementType,
                                                                                                                  DateTime pStartDate, 
                                                                                                                  DateTime pEndDate, 
                                                                                                                  JalvaVel.LordaliaWCF.BrameviaReservation pRes,
                                                                                                                  int pAccountID, 
                                                                                                                  int pContactID)
        
        {

            // Whatever the caller passes in is discarded, so both totals are built only from the
            // rows that pass the filters below.
            pBalance = 0;
            pUnAllocated = 0;

            // Bookmarks whose names are neither "Heading" nor "Details" match no case and are left
            // as they are.
            foreach (Microsoft.Office.Interop.Word.Bookmark rngBookMark in pWordApp.ActiveDocument.Bookmarks)
            {
                // The names are compared exactly, so a bookmark named "heading" or "Details1" gets
                // no text.
                switch (rngBookMark.Name)
                {


                    case "Heading":
                        // Selecting the bookmark puts the Word selection on it, and every
                        // InsertAfter below writes relative to that selection.
                        rngBookMark.Select();
                        // Word's Selection.InsertAfter grows the selection to take in the new
                        // text, so each later call appends after the previous one. Tab characters
                        // (char 9) separate the columns, giving a single line of Date, Invoice #,
                        // Description, Amount and Balance.
                        pWordApp.Selection.InsertAfter("Date");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab                        
                        pWordApp.Selection.InsertAfter("Invoice #");                                                
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                        pWordApp.Selection.InsertAfter("Description");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                        pWordApp.Selection.InsertAfter("Amount");
                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                        pWordApp.Selection.InsertAfter("Balance");
                        break;

                    case "Details":
                        // The details text is written after this bookmark in one long chain of
                        // InsertAfter calls, with char 13 acting as the paragraph break between
                        // rows.
                        rngBookMark.Select();
                        // With no debtor there is nothing to list, and the whole Details case
                        // writes nothing.
                        if (pDebtor != null)
                        {
                            // Collects the ID of each invoice shown in the allocated-payments
                            // section, with each ID added at most once because of the Contains
                            // check.
                            List<Int32> DoneInvoices = new List<Int32>();
                            // Running balance printed in the last column; it is shared by the
                            // invoice, unallocated payment and uninvoiced expense sections, in
                            // that order.
                            decimal Balance = 0;
                            if (pDebtor.DebtorInvoices != null)
                            {
                                // Replaces the debtor's invoice list with a copy sorted by invoice
                                // ID, so both this loop and the later allocated-invoices loop walk
                                // invoices in ascending ID order.
                                pDebtor.DebtorInvoices = pDebtor.DebtorInvoices.OrderBy(I => I.mInvoiceID).ToList();
                                for (int Inv = 0; Inv < pDebtor.DebtorInvoices.Count; Inv++)
                                {
                                    JalvaVel.LordaliaWCF.Structs.DebtorInvoice invoice = pDebtor.DebtorInvoices[Inv];
                                    // Debtor with a positive AccountID and a ReservationID of zero
                                    // or less; only these debtors get the balance check here and
                                    // the allocation deduction further down.
                                    if ((pDebtor.AccountID > 0) && !(pDebtor.ReservationID > 0))
                                    {
                                        //Chk for Credit Account
                                        if (mayNotShow(invoice.balance, pStatementType)) continue;
                                    }
                                    // Date filter from the caller's range and statement type;
                                    // invoices always pass false as the fourth argument, unlike
                                    // expenses, which pass their credit-note flag.
                                    if (mayNotShow(invoice.mDate, pStartDate, pEndDate, false, pStatementType)) continue;
                                    // Invoices with an ID of zero or less write no rows and add
                                    // nothing to Balance or pBalance.
                                    if (invoice.mInvoiceID > 0)
                                    {
                                        // Sums every allocation pointing at this invoice, from any
                                        // payment or expense transaction.
                                        decimal allocAdjustment = 0;
                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            foreach (JalvaVel.LordaliaWCF.Structs.DebtorTrans alloc in pDebtor.PaymentAllocations)
                                            {
                                                if (alloc.mInvoiceID != invoice.mInvoiceID) continue;
                                                allocAdjustment = allocAdjustment + alloc.mAmount;
                                            }
                                        }
                                        // Example for a debtor of the account kind: an invoice
                                        // total of 500 with allocations of 120 and 80 gives
                                        // allocAdjustment 200, so totalAdjusted is 300 and that is
                                        // the printed amount. For any other debtor the printed
                                        // amount stays 500.
                                        decimal totalAdjusted = invoice.mTotal;

                                        if ((pDebtor.AccountID > 0) && !(pDebtor.ReservationID > 0))
                                            totalAdjusted = totalAdjusted - allocAdjustment;

                                        // Balance accumulates across invoices in ID order, so each
                                        // row shows the total so far rather than the invoice's own
                                        // figure.
                                        Balance = Balance + totalAdjusted;

                                        // A blank paragraph and an "Invoice N" label come before
                                        // each invoice's data row, so every invoice starts its own
                                        // small block.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        pWordApp.Selection.InsertAfter("Invoice " + invoice.mInvoiceID.ToString());                                       
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        // An invoice date equal to the SQL Server minimum date is
                                        // treated as no date and printed empty; any other date is
                                        // printed as a two-digit day, the full month name and a
                                        // two-digit year.
                                        pWordApp.Selection.InsertAfter(invoice.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? invoice.mDate.ToString("dd MMMM yy") : "");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        // Pads the invoice ID to eight characters, so the
                                        // following tab lands in a consistent position whatever
                                        // the ID's length.
                                        pWordApp.Selection.InsertAfter(invoice.mInvoiceID.ToString().PadRight(8, ' '));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        // When a voucher exists, it is appended to the description
                                        // in parentheses; a null or empty voucher adds nothing.
                                        pWordApp.Selection.InsertAfter(invoice.mDescription + (!string.IsNullOrEmpty(invoice.mVoucher) ? " (" + invoice.mVoucher + ")" : ""));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        // Formats with exactly two decimal places, whatever the
                                        // scale of the decimal.
                                        pWordApp.Selection.InsertAfter(totalAdjusted.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Balance.ToString("0.00")); 
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

                                        // Second pass over the same allocations, this time writing
                                        // one row per allocation under the invoice and adding each
                                        // amount to Balance. Continuing the example: for the
                                        // account debtor Balance goes 300, then 420, then 500; for
                                        // any other debtor it goes 500, then 620, then 700.
                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            foreach (JalvaVel.LordaliaWCF.Structs.DebtorTrans alloc in pDebtor.PaymentAllocations)
                                            {
                                                if (alloc.mInvoiceID != invoice.mInvoiceID) continue;
                                                Balance = Balance + alloc.mAmount;

                                                pWordApp.Selection.InsertAfter(alloc.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? alloc.mDate.ToString("dd MMMM yy") : "");
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                // Eight spaces fill the invoice column to the same
                                                // width as a padded invoice ID.
                                                pWordApp.Selection.InsertAfter("".PadRight(8, ' '));
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(alloc.mDescription);
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(alloc.mAmount.ToString("0.00"));
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(Balance.ToString("0.00")); 
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                            }
                                        }
                                        // pBalance takes the invoice's own balance field, not
                                        // totalAdjusted or the running Balance, so it can differ
                                        // from the last printed Balance.
                                        pBalance = pBalance + invoice.balance;
                                    }
                                }
                            }

                            // Makes sure a section heading is written only once, and only if at
                            // least one row in that section survives the filters; it is reset
                            // before each later section.
                            bool paymentHeadingRow = false;
                            // Each of the two lists below is handled independently; either one may
                            // be null.
                            if ((pDebtor.DebtorPayments != null) || (pDebtor.DebtorExpenses != null))
                            {
                                if (pDebtor.DebtorPayments != null)
                                {
                                    for (int Tran = 0; Tran < pDebtor.DebtorPayments.Count; Tran++)
                                    {
                                        JalvaVel.LordaliaWCF.Structs.DebtorTrans tran = pDebtor.DebtorPayments[Tran];
                                        // Sums what this payment has been allocated to any
                                        // invoice, found by matching mTransactionID.
                                        decimal allocAdjustment = 0;
                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                            {
                                                if (pDebtor.PaymentAllocations[Alloc].mTransactionID == tran.mTransactionID)
                                                    allocAdjustment = allocAdjustment + pDebtor.PaymentAllocations[Alloc].mAmount;
                                            }
                                        }

                                        // Equal amounts also cover a payment of 0 with no
                                        // allocations (0 equals 0), so such payments are skipped
                                        // too.
                                        if (allocAdjustment == tran.mAmount) continue; //Fully Matched, go on.

                                        // Checked after the allocation test, so a fully matched
                                        // payment is skipped whatever its date.
                                        if (mayNotShow(tran.mDate, pStartDate, pEndDate, false, pStatementType)) continue;

                                        // The heading is written lazily, so a section with no
                                        // qualifying rows leaves no heading behind.
                                        if (!paymentHeadingRow)
                                        {
                                            paymentHeadingRow = true;
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                            pWordApp.Selection.InsertAfter("Unallocated Payments");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        }

                                        // Only the unallocated remainder is used: a payment of 300
                                        // with 100 allocated raises Balance by 200 and prints 200
                                        // as its amount.
                                        Balance = Balance + tran.mAmount - allocAdjustment;
                                        pWordApp.Selection.InsertAfter(tran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? tran.mDate.ToString("dd MMMM yy") : "");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        // The invoice cell is empty for payments, and two tabs
                                        // follow it before the description.
                                        pWordApp.Selection.InsertAfter("");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(tran.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter((tran.mAmount - allocAdjustment).ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Balance.ToString("0.00")); 
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        // The same unallocated remainder is added to both pBalance
                                        // and pUnAllocated; the multiplication by -1 turns the
                                        // allocated part into a subtraction.
                                        pBalance = pBalance + tran.mAmount + allocAdjustment * (-1);
                                        pUnAllocated = pUnAllocated + tran.mAmount + allocAdjustment * (-1);
                                    }
                                }

                                // Reset so that the expenses section gets its own "Uninvoiced
                                // Expenses" heading, even after payment rows were written.
                                paymentHeadingRow = false;
                                if (pDebtor.DebtorExpenses != null)
                                {
                                    for (int Tran = 0; Tran < pDebtor.DebtorExpenses.Count; Tran++)
                                    {
                                        JalvaVel.LordaliaWCF.Structs.DebtorTrans tran = pDebtor.DebtorExpenses[Tran];
                                        // Same matching as for payments: every allocation whose
                                        // mTransactionID equals this expense's ID counts, whatever
                                        // the invoice.
                                        decimal allocAdjustment = 0;
                                        if (pDebtor.PaymentAllocations != null)
                                        {
                                            for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                            {
                                                if (pDebtor.PaymentAllocations[Alloc].mTransactionID == tran.mTransactionID)
                                                    allocAdjustment = allocAdjustment + pDebtor.PaymentAllocations[Alloc].mAmount;
                                            }
                                        }

                                        // An expense whose allocations equal its amount is fully
                                        // covered by invoices and gets no row here.
                                        if (allocAdjustment == tran.mAmount) continue; //Fully Matched, go on.
                                        // Unlike the other calls, expenses pass their
                                        // mCreditNotePaid flag as the fourth argument to
                                        // mayNotShow.
                                        if (mayNotShow(tran.mDate, pStartDate, pEndDate, tran.mCreditNotePaid, pStatementType))
                                        	continue;
                                    
                                        // Lazy heading, as in the payments section.
                                        if (!paymentHeadingRow)
                                        {
                                            paymentHeadingRow = true;
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                            pWordApp.Selection.InsertAfter("Uninvoiced Expenses");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        }

                                        // As with payments, only the unallocated remainder moves
                                        // the balance. For example, an expense of 150 with 50
                                        // allocated raises Balance by 100, prints 100 as its
                                        // amount, and adds 100 to pBalance and pUnAllocated.
                                        Balance = Balance + tran.mAmount - allocAdjustment;
                                        // Row layout matches the unallocated payment rows: date,
                                        // empty invoice cell, two tabs, description, remainder,
                                        // running balance.
                                        pWordApp.Selection.InsertAfter(tran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? tran.mDate.ToString("dd MMMM yy") : "");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter("");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(tran.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter((tran.mAmount - allocAdjustment).ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Balance.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        // Expenses add to pUnAllocated exactly as payments do.
                                        pBalance = pBalance + tran.mAmount + allocAdjustment * (-1);
                                        pUnAllocated = pUnAllocated + tran.mAmount + allocAdjustment * (-1);
                                    }
                                }
                            }
                            // Statement types other than Current also list invoices with their
                            // linked payments and expenses, followed by paid commissions. A
                            // Current statement stops after the uninvoiced expenses.
                            if (pStatementType != SulWordStatementClass.StatementType.Current)
                            {


                                // Reset once for the whole section rather than per invoice, so its
                                // heading appears a single time, shared by the payment and expense
                                // loops of every invoice.
                                paymentHeadingRow = false;
                                if (pDebtor.DebtorInvoices != null)
                                {
                                    // Walks the list sorted earlier. Unlike the first invoice
                                    // loop, it applies no invoice ID check and no date or balance
                                    // filter to the invoice itself; only the linked transactions
                                    // are filtered.
                                    for (int Inv = 0; Inv < pDebtor.DebtorInvoices.Count; Inv++)
                                    {
                                        JalvaVel.LordaliaWCF.Structs.DebtorInvoice invoice = pDebtor.DebtorInvoices[Inv];
                                        // Per-invoice flag shared by that invoice's payment loop
                                        // and expense loop, so the invoice's header row is written
                                        // once even when both kinds are linked to it.
                                        bool invoiceHeadingRow = false;
                                        if (pDebtor.DebtorPayments != null)
                                        {
                                            for (int Tran = 0; Tran < pDebtor.DebtorPayments.Count; Tran++)
                                            {
                                                JalvaVel.LordaliaWCF.Structs.DebtorTrans tran = pDebtor.DebtorPayments[Tran];
                                                // Sums only allocations that link this payment to
                                                // this invoice, where both the transaction ID and
                                                // the invoice ID must match.
                                                decimal allocAdjustment = 0;
                                                if (pDebtor.PaymentAllocations != null)
                                                {
                                                    for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                                    {
                                                        if ((pDebtor.PaymentAllocations[Alloc].mTransactionID == tran.mTransactionID) &&
                                                             (invoice.mInvoiceID == pDebtor.PaymentAllocations[Alloc].mInvoiceID))
                                                            allocAdjustment = allocAdjustment + pDebtor.PaymentAllocations[Alloc].mAmount;
                                                    }
                                                }

                                                // Zero means this payment is not linked to this
                                                // invoice, so nothing is written for the pair.
                                                if (allocAdjustment == 0) continue;
                                                // Date filtering uses the payment's date, so an
                                                // invoice only appears here if at least one of its
                                                // linked transactions is in range.
                                                if (mayNotShow(tran.mDate, pStartDate, pEndDate, false, pStatementType))
                                                    continue;
                                                
                                                if (!paymentHeadingRow)
                                                {
                                                    paymentHeadingRow = true;
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                    pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                }

                                                // The Contains check keeps an invoice that has
                                                // several linked transactions from being recorded
                                                // twice.
                                                if (!DoneInvoices.Contains(invoice.mInvoiceID)) DoneInvoices.Add(invoice.mInvoiceID);

                                                // The header row shows the invoice's full mTotal
                                                // with an empty balance column, because this section
                                                // does not touch Balance or pBalance.
                                                if (!invoiceHeadingRow)
                                                {
                                                    invoiceHeadingRow = true;
                                                    pWordApp.Selection.InsertAfter(invoice.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? invoice.mDate.ToString("dd MMMM yy") : "");
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mInvoiceID.ToString().PadRight(8, ' '));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mDescription + (!string.IsNullOrEmpty(invoice.mVoucher) ? " (" + invoice.mVoucher + ")" : ""));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mTotal.ToString("0.00"));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(""); 
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                }
                                                // The payment row shows its full mAmount, not the
                                                // part allocated to this invoice; the allocation
                                                // rows below show that part.
                                                pWordApp.Selection.InsertAfter(tran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? tran.mDate.ToString("dd MMMM yy") : "");
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter("");
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(tran.mDescription);
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(tran.mAmount.ToString("0.00"));
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(""); 
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

                                                // Writes one row per allocation linking this payment
                                                // to this invoice, with the amount negated. Example:
                                                // a payment of 300 with an allocation of 120 to
                                                // invoice 7 prints 300 on the payment row, then
                                                // "Allocated to Invoice 7" with -120.
                                                if (pDebtor.PaymentAllocations != null)
                                                {
                                                    for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                                    {
                                                        JalvaVel.LordaliaWCF.Structs.DebtorTrans alloc = pDebtor.PaymentAllocations[Alloc];
                                                        if ((alloc.mTransactionID == tran.mTransactionID) &&
                                                             (invoice.mInvoiceID == alloc.mInvoiceID))
                                                        {
                                                            pWordApp.Selection.InsertAfter("");
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter("");
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter("Allocated to Invoice " + alloc.mInvoiceID.ToString());
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            // Negated for display only; Balance, pBalance and
                                                            // pUnAllocated are not changed anywhere in this
                                                            // section.
                                                            pWordApp.Selection.InsertAfter((alloc.mAmount * -1).ToString("0.00"));
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter(""); 
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Expenses follow the same pattern as payments for the
                                        // same invoice, adding their rows under the same invoice
                                        // header.
                                        if (pDebtor.DebtorExpenses != null)
                                        {
                                            for (int Tran = 0; Tran < pDebtor.DebtorExpenses.Count; Tran++)
                                            {
                                                JalvaVel.LordaliaWCF.Structs.DebtorTrans tran = pDebtor.DebtorExpenses[Tran];
                                                // Only allocations linking this expense to this
                                                // invoice are counted.
                                                decimal allocAdjustment = 0;
                                                if (pDebtor.PaymentAllocations != null)
                                                {
                                                    for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                                    {
                                                        if ((pDebtor.PaymentAllocations[Alloc].mTransactionID == tran.mTransactionID) &&
                                                             (invoice.mInvoiceID == pDebtor.PaymentAllocations[Alloc].mInvoiceID))
                                                            allocAdjustment = allocAdjustment + pDebtor.PaymentAllocations[Alloc].mAmount;
                                                    }
                                                }

                                                // An expense with no allocation to this invoice is
                                                // not shown under it.
                                                if (allocAdjustment == 0) continue;
                                                // Expenses pass mCreditNotePaid to mayNotShow here
                                                // as well, matching the uninvoiced expenses section.
                                                if (mayNotShow(tran.mDate, pStartDate, pEndDate, tran.mCreditNotePaid, pStatementType))
                                                	continue;
                                                
                                                // Shares the section flag with the payment loop, so
                                                // if a payment already wrote the heading it is not
                                                // repeated.
                                                if (!paymentHeadingRow)
                                                {
                                                    paymentHeadingRow = true;
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                    pWordApp.Selection.InsertAfter("Invoices with allocated Payments or Expenses");
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                }

                                                if (!DoneInvoices.Contains(invoice.mInvoiceID)) DoneInvoices.Add(invoice.mInvoiceID);

                                                // Header row written only if no payment of this
                                                // invoice already wrote it.
                                                if (!invoiceHeadingRow)
                                                {
                                                    invoiceHeadingRow = true;
                                                    pWordApp.Selection.InsertAfter(invoice.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? invoice.mDate.ToString("dd MMMM yy") : "");
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mInvoiceID.ToString().PadRight(8, ' '));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mDescription + (!string.IsNullOrEmpty(invoice.mVoucher) ? " (" + invoice.mVoucher + ")" : ""));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(invoice.mTotal.ToString("0.00"));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                    pWordApp.Selection.InsertAfter(""); //balance
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                    }

                                                // Full expense amount, followed by its allocation
                                                // rows to this invoice.
                                                pWordApp.Selection.InsertAfter(tran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? tran.mDate.ToString("dd MMMM yy") : "");
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter("");
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(tran.mDescription);
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(tran.mAmount.ToString("0.00"));
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                pWordApp.Selection.InsertAfter(""); 
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());

                                                // Allocation rows for this expense and invoice,
                                                // negated as for payments.
                                                if (pDebtor.PaymentAllocations != null)
                                                {
                                                    for (int Alloc = 0; Alloc < pDebtor.PaymentAllocations.Count; Alloc++)
                                                    {
                                                        JalvaVel.LordaliaWCF.Structs.DebtorTrans alloc = pDebtor.PaymentAllocations[Alloc];
                                                        if ((alloc.mTransactionID == tran.mTransactionID) &&
                                                             (invoice.mInvoiceID == alloc.mInvoiceID))
                                                        {
                                                            pWordApp.Selection.InsertAfter("");
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter("");
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter("Allocated to Invoice " + alloc.mInvoiceID.ToString());
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter((alloc.mAmount * -1).ToString("0.00"));
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                                            pWordApp.Selection.InsertAfter(""); 
                                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Reset so the commissions section gets its own heading.
                                paymentHeadingRow = false;
                                if (pDebtor.DebtorCommisionsPaid != null)
                                {
                                    for (int Tran = 0; Tran < pDebtor.DebtorCommisionsPaid.Count; Tran++)
                                    {
                                        JalvaVel.LordaliaWCF.Structs.DebtorCommTrans tran = pDebtor.DebtorCommisionsPaid[Tran];
                                        // Unpaid commission transactions never appear.
                                        if (!tran.mIsPaid) continue;
                                        
                                        // The filter uses mDatePaid, but the row below prints
                                        // mDate, so a row can show a date outside the range it was
                                        // selected by.
                                        if (mayNotShow(tran.mDatePaid, pStartDate, pEndDate, false, pStatementType))
                                        	continue;
                                        
                                        if (!paymentHeadingRow)
                                        {
                                            paymentHeadingRow = true;
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                            pWordApp.Selection.InsertAfter("Commission Transactions Paid");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                        }

                                        // Commission rows share the payment row layout, with an
                                        // empty invoice cell and two tabs before the description.
                                        pWordApp.Selection.InsertAfter(tran.mDate != System.Data.SqlTypes.SqlDateTime.MinValue.Value ? tran.mDate.ToString("dd MMMM yy") : "");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter("");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter(tran.mDescription);
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        // The commission amount is printed, but it is not added to
                                        // Balance, pBalance or pUnAllocated, and its balance
                                        // column is left empty.
                                        pWordApp.Selection.InsertAfter(tran.mAmount.ToString("0.00"));
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString()); //Tab
                                        pWordApp.Selection.InsertAfter("");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                    }
                                }
                            }
                        }
                        // Ends the Details case. The foreach then moves to the next bookmark, so a
                        // second bookmark named "Details" would get the whole listing again.
                        break;
                }
            }
            // Runs once, after every bookmark has been processed, including when pDebtor is null
            // or no bookmark matched; in that case pBalance is still 0.
            addHyperlinks(pWordApp, pRes, pBalance, pAccountID, pContactID);
            // Returns the same application object that was passed in, now holding the changes made
            // to its active document.
            return pWordApp;
        }


    }

}
