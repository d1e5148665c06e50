/*
 * Copies a Word template into a Temp folder beside the reports, opens the copy in Word through COM
 * interop, replaces placeholder text with merge values, and can save the result as a PDF. It also
 * totals a debtor's invoices, payments and expenses into a running balance, age buckets and an
 * unallocated amount. Each constructor returns at once when the database is not active, and
 * otherwise hands its arguments to doWordAppMerge. The steps share state through fields: mWordApp
 * and mOutput are used by the Word steps, and mStatementType, mStartDate and mEndDate drive the
 * filters in calcAgeing. Open must come before FindAndReplaceAll, because the replace step reads
 * mOutput, and Save2PDF must come last, because it quits Word.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Word = Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static DorraVan.VariableClass;
using ClosedXML.Excel;
using JalvaVel.LordaliaWCF.Structs;

namespace DorraVan
{
    public partial class SulWordStatementClass
    {
        /// <summary>
        /// Selects the filtering in the mayNotShow overloads. Custom hides entries dated outside
        /// mStartDate to mEndDate. Current hides amounts that round to zero. All hides nothing in
        /// this code.
        /// </summary>
        public enum StatementType
        {
            All,
            Custom,
            Current
        }

        private StatementType mStatementType;
        /// <summary>
        /// The document opened by Open. findAndReplaceSelection does nothing while it is read-only.
        /// </summary>
        private Word.Document mOutput;
        /// <summary>
        /// The Word instance every document step goes through. applicationEvents_Event_Quit sets it
        /// to null, and after that closeWord does nothing.
        /// </summary>
        private Word.ApplicationClass mWordApp;
        private SdlContact mContact;
        private SdlAccount mAcc;
        private BrameviaDebtor mDebtor;
        /// <summary>
        /// The date range is inclusive at both ends and compared by calendar date only. mayNotShow
        /// consults it only when the type is Custom.
        /// </summary>
        private DateTime mEndDate;
        private DateTime mStartDate;
        private bool mEmail;
        /// <summary>
        /// Pairs of placeholder text and merge value, consumed in list order by
        /// findAndReplaceSelection. It starts empty, so a run without entries replaces nothing.
        /// </summary>
        private List<mergeStruct> mWordArray = new List<mergeStruct>();
        /// <summary>
        /// Running balance built up by calcAgeing from invoice balances plus the unallocated parts
        /// of payments and expenses.
        /// </summary>
        private Decimal mBalance = 0;
        private Decimal mCurrentTotal = 0;
        private Decimal mDays30Total = 0;
        private Decimal mDays60Total = 0;
        private Decimal mDays90Total = 0;
        /// <summary>
        /// Sum over payments and expenses of each amount less the allocations recorded against its
        /// transaction ID.
        /// </summary>
        private Decimal mUnAllocated = 0;
        /// <summary>
        /// Passes the current time as both start and end. Those dates only filter entries under
        /// Custom, so with All or Current they have no effect here.
        /// </summary>
        public SulWordStatementClass(SdlAccount pAccount, BrameviaDebtor pDebtor, SdlContact pContact, Boolean pShowWord, Boolean pEmail, StatementType pStatementType, BrameviaReservation pRes, bool pAutosend = false)
        {
            if (!SdlDB.Active) return;
            doWordAppMerge(pAccount, pDebtor, pContact, DateTime.Now, DateTime.Now, pShowWord, pEmail, pStatementType, pRes, pAutosend);
        }
        public SulWordStatementClass(SdlAccount pAccount, BrameviaDebtor pDebtor, SdlContact pContact, Boolean pShowWord, Boolean pEmail, StatementType pStatementType, bool pAutosend = false)
        {
            if (!SdlDB.Active) return;
            doWordAppMerge(pAccount, pDebtor, pContact, DateTime.Now, DateTime.Now, pShowWord, pEmail, pStatementType, null, pAutosend);
        }
        /// <summary>
        /// Always merges as Custom, using the given start and end dates as the inclusive statement
        /// window.
        /// </summary>
        public SulWordStatementClass(SdlAccount pAccount, BrameviaDebtor pDebtor, SdlContact pContact, DateTime pStartDate, DateTime pEndDate, Boolean pShowWord, Boolean pEmail, BrameviaReservation pRes)
        {
            if (!SdlDB.Active) return;
            doWordAppMerge(pAccount, pDebtor, pContact, pStartDate, pEndDate, pShowWord, pEmail, StatementType.Custom, null, false);
        }

        /// <summary>
        /// Clears the Word reference so that closeWord skips closing and quitting an instance that
        /// has already gone.
        /// </summary>
        private void applicationEvents_Event_Quit()
        {
            mWordApp = null;
        }
        /// <summary>
        /// Closes every open document and then quits Word, passing Missing for all optional
        /// arguments so Word applies its defaults.
        /// </summary>
        private void closeWord()
        {
            if (mWordApp != null)
            {
                object missing = System.Reflection.Missing.Value;
                mWordApp.Documents.Close(ref missing, ref missing, ref missing);
                mWordApp.Quit(ref missing, ref missing, ref missing);
            }
        }
        /// <summary>
        /// Works on a timestamped copy of the report template rather than the template itself, and
        /// returns that copy's path. mWordApp and mAcc must be set beforehand, and mContact must be
        /// set as well whenever accountID is zero or less.
        /// </summary>
        private string Open(string strFileName)
        {
            object missing = System.Reflection.Missing.Value;
            // Drops the last four characters of the template name, which assumes a three-letter
            // extension, and appends an ID and the time. For example, "Statement.doc" for account
            // 42 becomes "Statement_42_" followed by day, month, year, hour, minute and second,
            // each unpadded and joined by underscores, and ending in ".doc".
            object path = SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + strFileName.Trim().Substring(0, strFileName.Trim().Length - 4) + "_";

            path = path + (mAcc.accountID <= 0 ? mContact.ContactID + "_" : mAcc.accountID + "_");
            path = path + DateTime.Now.Day.ToString() + "_";
            path = path + DateTime.Now.Month.ToString() + "_";
            path = path + DateTime.Now.Year.ToString() + "_";
            path = path + DateTime.Now.Hour.ToString() + "_";
            path = path + DateTime.Now.Minute.ToString() + "_";
            path = path + DateTime.Now.Second.ToString();
            path = path + ".doc";
            if (!System.IO.Directory.Exists(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar))
            {
                System.IO.Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar);
            }
            // Two calls within the same second produce the same name, so an existing copy is
            // deleted first to let File.Copy succeed.
            if (File.Exists(path.ToString()))
            {
                File.Delete(path.ToString());
            }
            // Clears the read-only flag on the source template before it is copied.
            SdlDB.SetFileReadonlyFalse(SdlCache.GetReportPath() + strFileName);

            System.IO.File.Copy(SdlCache.GetReportPath() + strFileName, path.ToString());

            // Chooses the Open overload by the exact Word version string. "9.0", "10.0" and "11.0"
            // each have their own branch, and any other string, including later versions, goes to
            // OpenOld with ten arguments.
            if (mWordApp.Version == "9.0")
            {
                mOutput = mWordApp.Documents.Open2000(
                      ref path,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing);
            }
            else if (mWordApp.Version == "10.0")
            {
                mOutput = mWordApp.Documents.Open2002(
                      ref path,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing);
            }
            else if (mWordApp.Version == "11.0")
            {
                mOutput = mWordApp.Documents.Open(
                      ref path,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing);
            }
            else
            {
                mOutput = mWordApp.Documents.OpenOld(
                      ref path,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing,
                      ref missing);
            }

            // Switching to print layout can throw, for example when no window is active, and any
            // such failure is ignored.
            try { mWordApp.ActiveWindow.View.Type = Word.WdViewType.wdPrintView; } catch { }

            return path.ToString();
        }
        /// <summary>
        /// Returns true only if SaveAs succeeds, with pPath set to the PDF path. On any exception
        /// pPath is empty and the result is false. In both cases Word is closed at the end.
        /// </summary>
        private Boolean Save2PDF(out String pPath, Boolean pOpenfile)
        {
            Boolean retb = false;
            try
            {
                object path;
                object missing = System.Reflection.Missing.Value;
                object format = Word.WdSaveFormat.wdFormatPDF;
                // Replace changes every ".doc" in the full name, not only the extension. For
                // example, C:\R\Temp\Statement_42_….doc becomes the same name ending in .pdf.
                path = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
                pPath = path.ToString();
                mWordApp.ActiveDocument.SaveAs(
                    ref path, ref format, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing);
                if (pOpenfile) Process.Start(pPath);
                retb = true;
            }
            catch
            {
                pPath = "";
            }
            // Closing here means no document remains open afterwards, so this must be the final
            // Word step.
            closeWord();
            return retb;
        }

        private void FindAndReplaceAll()
        {
            findAndReplaceSelection();
            findAndReplaceHeaderFooter();
        }
        /// <summary>
        /// Replaces every placeholder in the body text with its value, working forward from the
        /// current selection.
        /// </summary>
        private void findAndReplaceSelection()
        {
            Boolean checker = false;
            String lStringEnd = "";
            object FindText = "";
            object ReplaceWith = "";
            // The eleventh Execute argument is Replace, and 2 there is Word's replace-all mode, so
            // every occurrence of a placeholder is replaced, not only the first one.
            object mWdReplaceOne = 2;
            object mFindFalse = false;
            object mFindTrue = true;
            object mWdFindStop = 2;
            if (mOutput.ReadOnly) return;
            if (mWordArray == null) return;
            for (int i = 0; i < mWordArray.Count; i++)
            {
                // A null value blanks its field.
                if (mWordArray[i].valueObject == null)
                {
                    ReplaceWith = "";
                    FindText = mWordArray[i].nameString.Trim();
                    mWordApp.Selection.Find.Execute(ref FindText, ref mFindFalse,
                        ref mFindTrue, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref
                        mFindTrue, ref mWdReplaceOne, ref mFindFalse, ref
                        ReplaceWith, ref mWdFindStop, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref mFindFalse);
                }
                else
                {
                    // Word marks paragraph breaks with carriage returns, so line feeds are
                    // converted before the value is inserted. Surrounding whitespace is trimmed.
                    ReplaceWith = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();
                    FindText = mWordArray[i].nameString.Trim();
                    lStringEnd = "";
                    // Values over 200 characters are inserted in chunks that keep each replacement
                    // string short enough for Word's Find. The first chunk is 197 characters plus
                    // the "#|#" marker, which comes to exactly 200.
                    checker = ReplaceWith.ToString().Length > 200;
                    if (checker)
                    {
                        lStringEnd = ReplaceWith.ToString().Substring(197, ReplaceWith.ToString().Length - 197);
                        ReplaceWith = ReplaceWith.ToString().Substring(0, 197) + "#|#";
                    }
                    // The non-short-circuit & makes Execute run in every case. The remaining text
                    // is inserted only when the placeholder was found, and otherwise it is
                    // discarded.
                    if (mWordApp.Selection.Find.Execute(ref FindText, ref mFindFalse,
                        ref mFindTrue, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref
                        mFindTrue, ref mWdReplaceOne, ref mFindFalse, ref
                        ReplaceWith, ref mWdFindStop, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref mFindFalse) &
                        checker)
                    {
                        FindText = "#|#";
                        // Each pass swaps the marker for the next chunk. For example, a
                        // 450-character value inserts 197 characters plus the marker, then
                        // replaces the marker with 197 more plus a new marker, leaving 56
                        // characters. The final pass puts those 56 characters in place of the
                        // marker, so all 450 are inserted in order.
                        while (lStringEnd.Length > 0)
                        {
                            if (lStringEnd.Length > 200)
                            {
                                ReplaceWith = lStringEnd.ToString().Substring(0, 197) + "#|#";
                                mWordApp.Selection.Find.Execute(ref FindText, ref mFindFalse,
                                ref mFindTrue, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref
                                mFindTrue, ref mWdReplaceOne, ref mFindFalse, ref
                                ReplaceWith, ref mWdFindStop, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref mFindFalse);
                                lStringEnd = lStringEnd.Substring(197, lStringEnd.Length - 197);
                            }
                            else
                            {
                                ReplaceWith = lStringEnd.ToString();
                                mWordApp.Selection.Find.Execute(ref FindText, ref mFindFalse,
                                ref mFindTrue, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref
                                mFindTrue, ref mWdReplaceOne, ref mFindFalse, ref
                                ReplaceWith, ref mWdFindStop, ref mFindFalse, ref mFindFalse, ref mFindFalse, ref mFindFalse);
                                lStringEnd = "";
                            }
                        }
                    }
                }
            }
            object Unit = Word.WdUnits.wdStory;
            object Extend = Word.WdMovementType.wdMove;
            // Moves the insertion point to the start of the document and collapses whatever the
            // last find left selected.
            mWordApp.Selection.HomeKey(ref Unit, ref Extend);
        }
        private void findAndReplaceHeaderFooter()
        {
        }

        /// <summary>
        /// Returns true, meaning skip the entry, only under Custom and only for a date before
        /// mStartDate or after mEndDate. All and Current never hide an entry by its date.
        /// </summary>
        private Boolean mayNotShow(DateTime pDate)
        {
            if (mStatementType == StatementType.Custom)
            {
                if (pDate.Date > mEndDate.Date || pDate.Date < mStartDate.Date) return true;
                if (mStatementType == StatementType.Current) if (pDate.Date > DateTime.Now) return true;
            }
            return false;
        }
        /// <summary>
        /// Under Current, hides amounts that round to zero at two decimals. Decimal.Round rounds
        /// halves to even, so 0.004 and 0.005 both give 0.00 and are hidden, while 0.006 gives 0.01
        /// and is shown.
        /// </summary>
        private Boolean mayNotShow(Decimal pAmount)
        {
            if (mStatementType == StatementType.Current) return (Decimal.Round(pAmount, 2) == 0 ? true : false);
            return false;
        }
        /// <summary>
        /// Rebuilds the age buckets and the unallocated total from the debtor's lists, applying the
        /// mayNotShow filters to each entry. A null debtor or a null list adds nothing.
        /// </summary>
        private void calcAgeing()
        {
            // mBalance is not cleared here, so each call adds onto whatever value it already held.
            mCurrentTotal = 0;
            mDays30Total = 0;
            mDays60Total = 0;
            mDays90Total = 0;
            mUnAllocated = 0;
            Decimal lUnallocatedAmount = 0;
            if (mDebtor != null)
            {
                if (mDebtor.DebtorInvoices != null)
                {
                    DebtorInvoice l;
                    for (int i = 0; i < mDebtor.DebtorInvoices.Count; i++)
                    {
                        l = mDebtor.DebtorInvoices[i];

                        if (mayNotShow(l.balance)) continue;
                        if (mayNotShow(l.mDate)) continue;

                        mBalance += l.balance;

                        // Only entries with a positive invoice ID are aged. Entries with an ID of
                        // zero or less, and invoices dated after now, still count toward mBalance
                        // but go into no bucket.
                        if (l.mInvoiceID > 0) // Invoice
                        {
                            // The boundaries are whole calendar months back from now. An invoice
                            // dated exactly one month before now fails the strict "later than"
                            // test for current, so it falls into the 30-day bucket.
                            if (l.mDate <= DateTime.Now && l.mDate > DateTime.Now.AddMonths(-1))
                            { // Current
                                mCurrentTotal += l.balance;
                            }
                            else if (l.mDate <= DateTime.Now.AddMonths(-1) && l.mDate > DateTime.Now.AddMonths(-2))
                            {// 30 days
                                mDays30Total += l.balance;
                            }
                            else if (l.mDate <= DateTime.Now.AddMonths(-2) && l.mDate > DateTime.Now.AddMonths(-3))
                            {// 60 days
                                mDays60Total += l.balance;
                            }
                            else if (l.mDate <= DateTime.Now.AddMonths(-3))
                            { // more 
                                mDays90Total += l.balance;
                            }
                        }
                    }
                }
                if (mDebtor.DebtorPayments != null)
                {
                    DebtorTrans l;
                    for (int i = 0; i < mDebtor.DebtorPayments.Count; i++)
                    {
                        l = mDebtor.DebtorPayments[i];

                        if (mayNotShow(l.mAmount)) continue;
                        if (mayNotShow(l.mDate)) continue;

                        // Adds up every allocation recorded against this payment's transaction ID.
                        // For example, a payment of 500 with allocations of 300 and 150 leaves 50,
                        // which is added both to mBalance and to mUnAllocated.
                        lUnallocatedAmount = 0;
                        if (mDebtor.PaymentAllocations != null)
                        {
                            for (int x = 0; x < mDebtor.PaymentAllocations.Count; x++)
                            {
                                if (mDebtor.PaymentAllocations[x].mTransactionID == l.mTransactionID)
                                    lUnallocatedAmount = lUnallocatedAmount + mDebtor.PaymentAllocations[x].mAmount;
                            }
                        }
                        mBalance += l.mAmount + (lUnallocatedAmount * -1);
                        mUnAllocated += l.mAmount + (lUnallocatedAmount * -1);
                    }
                }
                if (mDebtor.DebtorExpenses != null)
                {
                    DebtorTrans l;
                    for (int i = 0; i < mDebtor.DebtorExpenses.Count; i++)
                    {
                        l = mDebtor.DebtorExpenses[i];
                        if (mayNotShow(l.mAmount)) continue;
                        if (mayNotShow(l.mDate)) continue;

                        // Expenses are matched against the same PaymentAllocations list by
                        // transaction ID, and only the part not allocated is added.
                        lUnallocatedAmount = 0;
                        if (mDebtor.PaymentAllocations != null)
                        {
                            for (int x = 0; x < mDebtor.PaymentAllocations.Count; x++)
                            {
                                if (mDebtor.PaymentAllocations[x].mTransactionID == l.mTransactionID)
                                    lUnallocatedAmount = lUnallocatedAmount + mDebtor.PaymentAllocations[x].mAmount;
                            }
                        }
                        mBalance += l.mAmount + (lUnallocatedAmount * -1);
                        mUnAllocated += l.mAmount + (lUnallocatedAmount * -1);
                    }
                }
            }
        }
    }
}
