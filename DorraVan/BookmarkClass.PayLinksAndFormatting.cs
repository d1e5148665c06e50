/*
 * Turns payment placeholder words in the active Word document into hyperlinks or removes them. It
 * also fills a bookmark with rows drawn from the database, decides whether a dated line falls
 * outside a custom statement's range, and applies bold, underline or italics to matching text.
 * addHyperlinks handles one placeholder at a time. Each search starts at the document start,
 * selects the first match and either replaces it with a link or deletes it when its amount is zero
 * or less. The link's query string carries the venue, a contact email, a folio reference and the
 * amount. fillBookmark moves the Word selection cell by cell and inserts rows below, so it expects
 * the bookmark to sit inside a table. Every method works on pWordApp's ActiveDocument, so the
 * intended document must be active before any of them is called.
 */
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

//microsoft office
using Microsoft.Office.Interop.Word;


namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Resolves the payment placeholders in a fixed order: PayDeposit, PaySelected and
        /// PayReservationBalance, then the company and guest placeholders chosen by pIsCompany and
        /// pCheckAccounts. For each placeholder, the first match from the document start either
        /// becomes a hyperlink showing "Pay Deposit" or "Make Payment", or is deleted when its
        /// amount is zero or negative. The amounts come from pRes.DepositAmount, pSelectedBalance,
        /// pRes.BalanceCompany and pRes.BalanceGuest. When pRes is null the document is not
        /// touched.
        /// </summary>
        private void addHyperlinks(ApplicationClass pWordApp, BrameviaReservation pRes, decimal pSelectedBalance, bool pIsCompany, bool pCheckAccounts)
        {
            // Shared arguments for the removal searches. objFindText is reassigned to each
            // placeholder, objReplaceWith is the replacement text, and objReplaceAll and objWrap
            // are passed in the Replace and Wrap positions.
            object objFindText = "";
            object objReplaceWith = "";
            object objReplaceAll = 2;
            object objFalse = false;
            object objTrue = true;
            object objWrap = 2;

            if (pRes != null)
            {
                // Every link below is added through this collection, so each link lands in the
                // same active document that was searched.
                Hyperlinks objHyperlinks = pWordApp.ActiveDocument.Hyperlinks;
                Range objRange;
                object findStart = 0;
                object findEnd = 0;
                // A collapsed range at position 0, so Find on it searches forward from the
                // document start. When Execute matches, Word moves this range onto the matched
                // text, and that moved range is what the later Select and Hyperlinks.Add act on.
                objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                Find objFind = objRange.Find;
                // The first Execute argument is the text to find, so the placeholder is placed in
                // findStart. Every other option is passed as Missing, so Word applies its current
                // find defaults.
                findStart = "PayDeposit";
                findEnd = Missing.Value;
                object replace = Missing.Value;
                object replaceAll = Missing.Value;
                object findText = Missing.Value;
                object findWholeWord = Missing.Value;
                object findMatchCase = Missing.Value;
                object findMatchWildcards = Missing.Value;
                object findMatchPunct = Missing.Value;
                object findMatchSymbols = Missing.Value;
                object findMatchAllSymbols = Missing.Value;
                object findMatchSoundsLike = Missing.Value;
                object findMatchAllWordForms = Missing.Value;
                object findMatchAlefHamza = Missing.Value;
                object findMatchControl = Missing.Value;
                // Only acts when the placeholder is present; otherwise the document is left as it
                // is for this placeholder and processing moves on to the next one.
                if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct, ref findMatchSymbols,
                    ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                {
                    // Makes the window selection match the found placeholder, so the InsertAfter
                    // on the selection below lands next to it.
                    objRange.Select();
                    // A deposit of zero or less means there is nothing to collect, so the
                    // placeholder is deleted instead of linked.
                    if (pRes.DepositAmount <= 0)
                    {
                        objFindText = "PayDeposit";
                        // Argument order is FindText, MatchCase, MatchWholeWord, MatchWildcards,
                        // MatchSoundsLike, MatchAllWordForms, Forward, Wrap, Format, ReplaceWith
                        // and Replace, then the remaining match flags. This makes it a
                        // case-insensitive, whole-word forward search that replaces the
                        // placeholder with objReplaceWith inside the found range.
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                    }
                    else
                    {
                        // The query string carries the active venue ID, the venue manager's email
                        // (or a fallback contact when that is null or empty), a reference made
                        // from "Deposit - Folio " plus the reservation ID, the amount and an
                        // alignment flag. The amount is formatted with two decimals, so a deposit
                        // of 150.5 is sent as 150.50.
                        object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) + "&pReference=Deposit - Folio " + pRes.ReservationID +
                            "&pAmount=" + pRes.DepositAmount.ToString("0.00") + "&pAlign=left";
                        // Only spaces are encoded, so "Deposit - Folio 1234" becomes
                        // "Deposit%20-%20Folio%201234"; every other character is passed through as
                        // written.
                        strLink = strLink.ToString().Replace(" ", "%20");
                        object txtToDisplay = "Pay Deposit";
                        object missing = Missing.Value;
                        // Adding the link over the found range puts the display text in place of
                        // the placeholder. The address is the built link, and the other optional
                        // parameters stay missing.
                        objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                        // Appends a newline after the window selection, which was set to the
                        // placeholder's range before the link was added.
                        pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                    }
                }
                // The range and all options are rebuilt from position 0 for each placeholder,
                // because a successful Execute moved objRange onto the previous match.
                findStart = 0;
                findEnd = 0;
                objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                objFind = objRange.Find;
                findStart = "PaySelected";
                findEnd = Missing.Value;

                replace = Missing.Value;
                replaceAll = Missing.Value;
                findText = Missing.Value;
                findWholeWord = Missing.Value;
                findMatchCase = Missing.Value;
                findMatchWildcards = Missing.Value;
                findMatchPunct = Missing.Value;
                findMatchSymbols = Missing.Value;
                findMatchAllSymbols = Missing.Value;
                findMatchSoundsLike = Missing.Value;
                findMatchAllWordForms = Missing.Value;
                findMatchAlefHamza = Missing.Value;
                findMatchControl = Missing.Value;
                // Same detection as for PayDeposit. The text to find is again carried in
                // findStart, and all other options are left missing.
                if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct, ref findMatchSymbols,
                    ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                {
                    objRange.Select();
                    // pSelectedBalance is the amount for this link; zero or negative removes the
                    // placeholder.
                    if (pSelectedBalance <= 0)
                    {
                        objFindText = "PaySelected";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                    }
                    else
                    {
                        // Built like the deposit link, except the reference starts with "Payment"
                        // and the amount is pSelectedBalance.
                        object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) + "&pReference=Payment - Folio " + pRes.ReservationID +
                            "&pAmount=" + pSelectedBalance.ToString("0.00") + "&pAlign=left";
                        strLink = strLink.ToString().Replace(" ", "%20");
                        object txtToDisplay = "Make Payment";
                        object missing = Missing.Value;
                        objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                        pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                    }
                }
                findStart = 0;
                findEnd = 0;
                objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                objFind = objRange.Find;
                findStart = "PayReservationBalance";
                findEnd = Missing.Value;
                replace = Missing.Value;
                replaceAll = Missing.Value;
                findText = Missing.Value;
                findWholeWord = Missing.Value;
                findMatchCase = Missing.Value;
                findMatchWildcards = Missing.Value;
                findMatchPunct = Missing.Value;
                findMatchSymbols = Missing.Value;
                findMatchAllSymbols = Missing.Value;
                findMatchSoundsLike = Missing.Value;
                findMatchAllWordForms = Missing.Value;
                findMatchAlefHamza = Missing.Value;
                findMatchControl = Missing.Value;
                if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct, ref findMatchSymbols,
                    ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                {
                    objRange.Select();
                    // The total outstanding is the company balance plus the guest balance. For
                    // example, 40 + 60 gives a link for 100.00, while -50 + 30 = -20 removes the
                    // placeholder.
                    if (pRes.BalanceCompany + pRes.BalanceGuest <= 0)
                    {
                        objFindText = "PayReservationBalance";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                    }
                    else
                    {
                        // The amount is the same company-plus-guest sum that the check above used,
                        // so the link always charges exactly the figure that was tested.
                        object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) + "&pReference=Payment - Folio " +
                            pRes.ReservationID + "&pAmount=" + (pRes.BalanceCompany + pRes.BalanceGuest).ToString("0.00") + "&pAlign=left";
                        strLink = strLink.ToString().Replace(" ", "%20");
                        object txtToDisplay = "Make Payment";
                        object missing = Missing.Value;
                        objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                        pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                    }
                }
                // Company placeholders are handled when the reservation is a company one or when
                // accounts are not checked. With pCheckAccounts false, both this block and the
                // guest block below run, so both sets of placeholders are resolved.
                if (pIsCompany || !pCheckAccounts)
                {
                    // When accounts are checked for a company, the guest placeholders are deleted
                    // from the whole document before the company ones are processed, so no guest
                    // link can appear.
                    if (pCheckAccounts)
                    {
                        // Content spans the whole document, and each Execute here replaces every
                        // whole-word, case-insensitive occurrence, not just the first.
                        // PayGuestBalance is removed before PayGuest, in the same order used
                        // everywhere else.
                        objRange = pWordApp.ActiveDocument.Content;
                        objFindText = "PayGuestBalance";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                        objFindText = "PayGuest";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                    }
                    // PayCompanyBalance is resolved before PayCompany. By the time the shorter
                    // name is searched with default options, the longer placeholder has already
                    // been replaced or deleted, so the shorter search cannot land inside it.
                    findStart = 0;
                    findEnd = 0;
                    objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                    objFind = objRange.Find;
                    findStart = "PayCompanyBalance";
                    findEnd = Missing.Value;
                    replace = Missing.Value;
                    replaceAll = Missing.Value;
                    findText = Missing.Value;
                    findWholeWord = Missing.Value;
                    findMatchCase = Missing.Value;
                    findMatchWildcards = Missing.Value;
                    findMatchPunct = Missing.Value;
                    findMatchSymbols = Missing.Value;
                    findMatchAllSymbols = Missing.Value;
                    findMatchSoundsLike = Missing.Value;
                    findMatchAllWordForms = Missing.Value;
                    findMatchAlefHamza = Missing.Value;
                    findMatchControl = Missing.Value;
                    if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct,
                        ref findMatchSymbols, ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                    {
                        objRange.Select();
                        // Only the company share of the balance counts here; zero or less removes
                        // the placeholder.
                        if (pRes.BalanceCompany <= 0)
                        {
                            objFindText = "PayCompanyBalance";
                            objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                                ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                                ref objFalse);
                        }
                        else
                        {
                            // The amount is pRes.BalanceCompany, so a company balance of 75 is
                            // sent as 75.00.
                            object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) + "&pReference=Payment - Folio " + pRes.ReservationID +
                                "&pAmount=" + pRes.BalanceCompany.ToString("0.00") + "&pAlign=left";
                            strLink = strLink.ToString().Replace(" ", "%20");
                            object txtToDisplay = "Make Payment";
                            object missing = Missing.Value;
                            objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                            pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                        }
                    }
                    findStart = 0;
                    findEnd = 0;
                    objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                    objFind = objRange.Find;
                    findStart = "PayCompany";
                    findEnd = Missing.Value;
                    replace = Missing.Value;
                    replaceAll = Missing.Value;
                    findText = Missing.Value;
                    findWholeWord = Missing.Value;
                    findMatchCase = Missing.Value;
                    findMatchWildcards = Missing.Value;
                    findMatchPunct = Missing.Value;
                    findMatchSymbols = Missing.Value;
                    findMatchAllSymbols = Missing.Value;
                    findMatchSoundsLike = Missing.Value;
                    findMatchAllWordForms = Missing.Value;
                    findMatchAlefHamza = Missing.Value;
                    findMatchControl = Missing.Value;
                    if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct,
                        ref findMatchSymbols, ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                    {
                        objRange.Select();
                        // PayCompany is priced from the caller's selected amount rather than a
                        // reservation balance, the same way PaySelected is.
                        if (pSelectedBalance <= 0)
                        {
                            objFindText = "PayCompany";
                            objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                                ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                                ref objFalse);
                        }
                        else
                        {
                            object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" +
                                (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) + "&pReference=Payment - Folio " + pRes.ReservationID +
                                "&pAmount=" + pSelectedBalance.ToString("0.00") + "&pAlign=left";
                            strLink = strLink.ToString().Replace(" ", "%20");
                            object txtToDisplay = "Make Payment";
                            object missing = Missing.Value;
                            objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                            pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                        }
                    }
                }
                // Mirror of the company block: guest placeholders are handled for non-company
                // reservations or when accounts are not checked.
                if (!pIsCompany || !pCheckAccounts)
                {
                    // For a non-company reservation with accounts checked, every company
                    // placeholder is deleted from the whole document first, longer name before
                    // shorter.
                    if (pCheckAccounts)
                    {
                        objRange = pWordApp.ActiveDocument.Content;
                        objFindText = "PayCompanyBalance";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                        objFindText = "PayCompany";
                        objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                            ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                            ref objFalse);
                    }
                    // As with the company pair, the Balance placeholder is handled before its
                    // shorter prefix, PayGuest.
                    findStart = 0;
                    findEnd = 0;
                    objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                    objFind = objRange.Find;
                    findStart = "PayGuestBalance";
                    findEnd = Missing.Value;
                    replace = Missing.Value;
                    replaceAll = Missing.Value;
                    findText = Missing.Value;
                    findWholeWord = Missing.Value;
                    findMatchCase = Missing.Value;
                    findMatchWildcards = Missing.Value;
                    findMatchPunct = Missing.Value;
                    findMatchSymbols = Missing.Value;
                    findMatchAllSymbols = Missing.Value;
                    findMatchSoundsLike = Missing.Value;
                    findMatchAllWordForms = Missing.Value;
                    findMatchAlefHamza = Missing.Value;
                    findMatchControl = Missing.Value;
                    if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct,
                        ref findMatchSymbols, ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                    {
                        objRange.Select();
                        // Guest share only. For example, a BalanceGuest of 0 removes the
                        // placeholder, while 25 produces a link for 25.00.
                        if (pRes.BalanceGuest <= 0)
                        {
                            objFindText = "PayGuestBalance";
                            objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                                ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                                ref objFalse);
                        }
                        else
                        {
                            object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) +
                                "&pReference=Payment - Folio " + pRes.ReservationID + "&pAmount=" + pRes.BalanceGuest.ToString("0.00") + "&pAlign=left";
                            strLink = strLink.ToString().Replace(" ", "%20");
                            object txtToDisplay = "Make Payment";
                            object missing = Missing.Value;
                            objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                            pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                        }
                    }
                    findStart = 0;
                    findEnd = 0;
                    objRange = pWordApp.ActiveDocument.Range(ref findStart, ref findEnd);
                    objFind = objRange.Find;
                    findStart = "PayGuest";
                    findEnd = Missing.Value;
                    replace = Missing.Value;
                    replaceAll = Missing.Value;
                    findText = Missing.Value;
                    findWholeWord = Missing.Value;
                    findMatchCase = Missing.Value;
                    findMatchWildcards = Missing.Value;
                    findMatchPunct = Missing.Value;
                    findMatchSymbols = Missing.Value;
                    findMatchAllSymbols = Missing.Value;
                    findMatchSoundsLike = Missing.Value;
                    findMatchAllWordForms = Missing.Value;
                    findMatchAlefHamza = Missing.Value;
                    findMatchControl = Missing.Value;
                    if (objFind.Execute(ref findStart, ref findEnd, ref replace, ref replaceAll, ref findText, ref findWholeWord, ref findMatchCase, ref findMatchWildcards, ref findMatchPunct,
                        ref findMatchSymbols, ref findMatchAllSymbols, ref findMatchSoundsLike, ref findMatchAllWordForms, ref findMatchAlefHamza, ref findMatchControl))
                    {
                        objRange.Select();
                        // PayGuest, like PayCompany and PaySelected, is priced from
                        // pSelectedBalance and not from a reservation balance.
                        if (pSelectedBalance <= 0)
                        {
                            objFindText = "PayGuest";
                            objRange.Find.Execute(ref objFindText, ref objFalse, ref objTrue, ref objFalse, ref objFalse, ref objFalse, ref objTrue,
                                ref objWrap, ref objFalse, ref objReplaceWith, ref objReplaceAll, ref objFalse, ref objFalse, ref objFalse,
                                ref objFalse);
                        }
                        else
                        {
                            object strLink = "https://www.paylink.example/clientportal/paylink.aspx?pVenueID=" + SdlCache.ActiveVenueID + "&pEmail=" + (string.IsNullOrEmpty(this.mActiveVenue.EmailManager) ? "info@paylink.example" : this.mActiveVenue.EmailManager) +
                                "&pReference=Payment - Folio " + pRes.ReservationID + "&pAmount=" + pSelectedBalance.ToString("0.00") + "&pAlign=left";
                            strLink = strLink.ToString().Replace(" ", "%20");
                            object txtToDisplay = "Make Payment";
                            object missing = Missing.Value;
                            objHyperlinks.Add(objRange, ref strLink, ref missing, ref missing, ref txtToDisplay, ref missing);
                            pWordApp.ActiveWindow.Selection.InsertAfter("\n");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// For a Custom statement, returns true when pDate falls before pStartDate or after
        /// pEndDate, comparing only the day part. The bounds are inclusive, so a date equal to
        /// either end is kept and a date one day after pEndDate is hidden. Every other statement
        /// type returns false whatever the dates.
        /// </summary>
        public bool mayNotShow(DateTime pDate, DateTime pStartDate, DateTime pEndDate, SulWordStatementClass.StatementType pStatementType)
        {
            if (pStatementType == SulWordStatementClass.StatementType.Custom)
            {
                if (pDate.Date > pEndDate.Date || pDate.Date < pStartDate.Date) return true;
                if (pStatementType == SulWordStatementClass.StatementType.Current)
                    if (pDate.Date > DateTime.Now) return true;
            }

            return false;
        }



        /// <summary>
        /// Writes pName and a colon at the bookmark, then runs the query from getSQLString for each
        /// reservation in pVenues. Each reservation that returns results gets a header row with its
        /// product name and folio, then one row per result. Reservations whose query returns no
        /// rows add nothing. Any failure inside the try block is rethrown as an exception with the
        /// message "Could not add data to bookmark" and the original exception as its inner
        /// exception.
        /// </summary>
        private void fillBookmark(Bookmark bkMark, string pName, int setupType,
            ApplicationClass pWordApp, BrameviaReservation[] pVenues)
        {
            // firstTime is reset for each reservation and marks that its header has not been
            // written yet. rightRow becomes true once any row is written and is never reset, so
            // every header after the first starts on a new row.
            bool firstTime = true;
            bool rightRow = false;

            //For Word
            object rowToInsert = 1;
            // Units for the selection moves: one cell to the right for MoveRight, and back to the
            // start of the line for HomeKey.
            object currCell = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            object columnToMove = Microsoft.Office.Interop.Word.WdUnits.wdLine;
            object objMovementUnit = Microsoft.Office.Interop.Word.WdMovementType.wdMove;

            string strSql = "";
            string strData = "";

            // Without a Word application there is nothing to write into, so the bookmark is not
            // even selected.
            if (pWordApp == null) return;

            bkMark.Select();

            // The heading is inserted before pVenues is checked for null, so a null array still
            // leaves the heading in the document.
            pWordApp.Selection.InsertAfter(pName+" :");

            try
            {
                if (pVenues == null) return;

                for (int i = 0; i < pVenues.Length; i++)
                {
                    // The query is built from this reservation's product and reservation IDs, the
                    // setupType and the class's mRes.
                    strSql = getSQLString(pVenues[i].ProductID, pVenues[i].ReservationID, setupType, mRes);
                    firstTime = true;
                    DataTable dtblSetup = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSql));
                    foreach (DataRow drwResults in dtblSetup.Rows)
                    {
                        if (firstTime)
                        {
                            // The first header goes into the cell to the right of the current
                            // position without adding a row. Later headers first add a row below
                            // the last row written and return to the start of that line.
                            if (rightRow)
                            {
                                pWordApp.Selection.InsertRowsBelow(ref rowToInsert);
                                pWordApp.Selection.HomeKey(ref columnToMove, ref objMovementUnit);
                            }
                            pWordApp.Selection.MoveRight(ref currCell, ref rowToInsert, ref objMovementUnit); //Product     
                            pWordApp.Selection.InsertAfter(SdlCache.GetProductName(pVenues[i].ProductID) + " - Folio : " + pVenues[i].ReservationID + " ");
                            firstTime = false;
                        }
                        // Each result gets its own new table row. HomeKey returns to the start of
                        // the line, and MoveRight by one cell places the text one cell in from the
                        // start.
                        pWordApp.Selection.InsertRowsBelow(ref rowToInsert);//Time
                        pWordApp.Selection.HomeKey(ref columnToMove, ref objMovementUnit);
                        pWordApp.Selection.MoveRight(ref currCell, ref rowToInsert, ref objMovementUnit);
                        // Column 0 always starts the description text.
                        strData = SdlDB.SQLGetString(drwResults[0]);

                        // For setupType 1, columns 1 to 3 extend the text. With values A, B, C and
                        // D in columns 0 to 3 the result is "A - C (D) - B". If column 2 is empty
                        // it is "A - B", and if column 1 is empty it stays "A" whatever columns 2
                        // and 3 hold.
                        if (setupType == 1)
                        {
                            if (!string.IsNullOrEmpty(SdlDB.SQLGetString(drwResults[1])))
                            {
                                if (!string.IsNullOrEmpty(SdlDB.SQLGetString(drwResults[2])))
                                {
                                    strData = strData + " - " + SdlDB.SQLGetString(drwResults[2]) + " (" + SdlDB.SQLGetString(drwResults[3]) + ") - " + SdlDB.SQLGetString(drwResults[1]);
                                }
                                else
                                {
                                    strData = strData + " - " + SdlDB.SQLGetString(drwResults[1]);
                                }
                            }
                        }
                        else
                        {
                            // For other setup types, column 1 is read as a number and -1 means it
                            // has no value. Only values above 1 are added, so 3 gives "A X 3",
                            // while 1 or -1 leaves "A".
                            if (SdlDB.SQLGetId(drwResults[1]) != -1)//Quantity for food items
                            {
                                if (SdlDB.SQLGetId(drwResults[1]) > 1) strData += " X " + SdlDB.SQLGetId(drwResults[1]);
                            }
                        }
                        pWordApp.Selection.InsertAfter(strData + " ");//Description

                        rightRow = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not add data to bookmark", ex);
            }
        }

        /// <summary>
        /// Applies the requested formatting to the first occurrence of pFindTextString in each
        /// paragraph of the active document; later occurrences in the same paragraph are left
        /// unchanged. Nothing happens for a null or empty search string, or when no formatting flag
        /// is set. A false flag leaves that attribute as it was, so this method can only add bold,
        /// single underline or italics, never remove them.
        /// </summary>
        private void findAndFormatText(string pFindTextString, bool pBold, bool pUnderline, bool pItalicize, ApplicationClass pWordApp)
        {
            if (string.IsNullOrEmpty(pFindTextString)) return;
            if (!pBold && !pUnderline && !pItalicize) return;

            object strFound = pFindTextString;
            object objMissing = Missing.Value;

            Document objDoc1 = pWordApp.ActiveDocument;

            foreach (Paragraph objPara in pWordApp.ActiveDocument.Paragraphs)
            {
                Range objRangeFind = objPara.Range;

                // Clears any formatting criteria left on the Find object, so the search matches on
                // text alone.
                objRangeFind.Find.ClearFormatting();

                // All options are Missing, so Word's current find defaults, such as case matching,
                // apply. A match moves objRangeFind from the whole paragraph onto the found text,
                // and only that text is formatted below.
                if (objRangeFind.Find.Execute(ref strFound, ref objMissing, ref objMissing, ref objMissing,
                            ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                            ref objMissing, ref objMissing, ref objMissing, ref objMissing, ref objMissing,
                            ref objMissing))
                {
                    objRangeFind.Select();

                    if(pBold) objRangeFind.Bold = 1;
                    if (pUnderline) objRangeFind.Underline = WdUnderline.wdUnderlineSingle;
                    if (pItalicize) objRangeFind.Italic = 1;
                }
            }          

        }

    }
}
