/*
 * Fills the bookmarks of the Word document already open in pWordApp with the details of one
 * conference reservation, as either a function sheet or, for any other report kind, a priced
 * quotation. The method walks the active document's bookmarks and switches on each name, so the
 * template decides which sections appear and any bookmark the chosen layout does not handle is
 * left as it is. All text goes through the shared Selection: select the bookmark, insert a label,
 * step one table cell to the right, insert a value, so each bookmark must sit in a table with
 * enough cells after it. List sections grow the table one row per item, and the quotation adds its
 * venue, accommodation and levy amounts into a grand total that is written in a second pass over
 * the bookmarks.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Writes the report kind given by pRep into the active document of pWordApp and returns
        /// that same application object. pVenues and pAccom are the reservations listed and priced,
        /// pTrans supplies the amounts and transaction lines, pActiveVenue supplies the currency
        /// symbol for the symbol cells, and pRes is the main reservation whose header details are
        /// shown. pConferenceSetupTypes may be null; for a function sheet it is then loaded first.
        /// </summary>
        public Microsoft.Office.Interop.Word.ApplicationClass LoadConferenceBookMarks(
                                                                       Microsoft.Office.Interop.Word.ApplicationClass pWordApp,
                                                                       List<JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo> pTrans,
                                                                       JalvaVel.LordaliaWCF.BrameviaReservation[] pVenues,
                                                                       SulConferenceReports.ConfReports pRep,
                                                                       JalvaVel.LordaliaWCF.BrameviaReservation[] pAccom,
                                                                       JalvaVel.LordaliaWCF.SdlVenueInfo pActiveVenue,
                                                                       List<SulConferenceReports.ConferenceSetupTypeStruct> pConferenceSetupTypes,
                                                                       JalvaVel.LordaliaWCF.BrameviaReservation pRes)
        {
            // The reservation is kept in the class field mRes, while everything below reads it
            // through pRes.
            mRes = pRes;

            // Shared by every list section. Each section sets it back to true before its loop, so
            // its first item goes into the heading row and each later item gets a row of its own.
            bool FirstLine = true;
            // Word interop takes its optional COM arguments by ref as object, so the numbers and
            // enums are boxed into locals first. This value 1 is the count for every MoveRight and
            // the row count for InsertRowsBelow.
            object RowDelete = 1;
            // With this unit, MoveRight steps one table cell at a time. This is how a label and
            // its value end up in neighbouring cells.
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCell;
            // Used only with HomeKey, to go back to the start of the line (the first cell) after a
            // new row is inserted.
            object unitR = WdUnits.wdLine;
            // Moves the insertion point instead of extending the selection, so text inserted next
            // does not join what came before it.
            object move = WdMovementType.wdMove;
            // The running sum for one priced line in the quotation. Each venue, each accommodation
            // and the levy line set it to zero before adding up their transactions.
            decimal TotPrice = 0;

            #region FunctionSheet
            // Only funcSheet gets the function sheet layout. Any other ConfReports value falls
            // through to the quotation layout under default.
            switch (pRep)
            {
                // The function sheet prints no prices. It fills header rows, lists of venues and
                // accommodation, and numbered setup sections.
                case SulConferenceReports.ConfReports.funcSheet:
                    {
                        // Reused by every seq case below, each of which overwrites it before it is
                        // read.
                        SulConferenceReports.ConferenceSetupTypeStruct mType = new SulConferenceReports.ConferenceSetupTypeStruct();
                        // The list is loaded by ref only when none was passed in. A list that is
                        // passed in is used as it is, even if it lacks some display sequences.
                        if (pConferenceSetupTypes == null)
                            getConferenceSetupTypes(pRep, ref pConferenceSetupTypes);
                        // The contact comes from the cache first. Its phone numbers, email and
                        // postal address fill the right-hand cells of the header rows.
                        JalvaVel.LordaliaWCF.SdlContact mContact = SdlCache.GetContact(pRes.ContactID);
                        if (mContact == null)
                        {
                            // Falls back to loading contact -1 from the database when the
                            // reservation's contact is not cached, so that the later reads of
                            // mContact's fields have an object to read from.
                            mContact = SdlDB.DBServer.LoadContact(-1);
                        }
                        // Bookmarks are handled in the order the document's Bookmarks collection
                        // gives them. Each name below is handled on its own, so a template may
                        // leave any of them out.
                        foreach (Microsoft.Office.Interop.Word.Bookmark wrdBookmark in pWordApp.ActiveDocument.Bookmarks)
                        {
                            // Names that are not listed, including the quotation's names, match no
                            // case and are skipped.
                            switch (wrdBookmark.Name)
                            {
                                case "cname":

                                    // Puts the active venue name followed by " - FUNCTION SHEET"
                                    // at the bookmark.
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter(SdlCache.ActiveVenueName + " - FUNCTION SHEET");
                                    break;
                                // The rows mai1 to mai7 share one layout of four cells: label,
                                // value, label, value. The bookmark sits in the first cell and
                                // three MoveRight calls reach the others. For example, mai1 puts
                                // "Function Name:", the group name, "Company Name:" and the
                                // account name into one row.
                                case "mai1":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Function Name:");
                                    // Steps from the label cell to the value cell to its right. If
                                    // the template row has fewer cells, the text that follows goes
                                    // into whatever cell the selection lands in.
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter(pRes.GroupName);
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Company Name:");
                                    // The last MoveRight and the company name insert share one
                                    // physical line. The account name is looked up from OtherAccID
                                    // at this point.
                                    pWordApp.Selection.MoveRight(
                                                                    ref unit,
                                                                    ref RowDelete,
                                                                ref move); pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetAccountName(pRes.OtherAccID));
                                    break;
                                case "mai2":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Function Date:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The arrival date is written as a two-digit day, the full
                                    // month name and a four-digit year, with month names from the
                                    // current culture.
                                    pWordApp.Selection.InsertAfter(pRes.DateArrival.ToString("dd MMMM yyyy"));
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Contact Person:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The contact's display name goes into the fourth cell, beside
                                    // "Contact Person:".
                                    pWordApp.Selection.InsertAfter(SdlCache.DisplayName(mContact));
                                    break;
                                case "mai3":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Function Type:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The conference type ID is turned into its name by a database
                                    // call, made each time this bookmark is filled.
                                    pWordApp.Selection.InsertAfter(SdlDB.DBServer.GetConferenceTypeName(pRes.ConferenceTypeID));
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Telephone No:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The work telephone number comes from the contact loaded or
                                    // defaulted above.
                                    pWordApp.Selection.InsertAfter(mContact.TelNumberWork);
                                    break;
                                case "mai4":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Start Time:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // StartTime is inserted as the reservation holds it, with no
                                    // formatting here.
                                    pWordApp.Selection.InsertAfter(pRes.StartTime);
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Cell No:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter(mContact.TelNumberCell);
                                    break;
                                case "mai5":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Pax:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // Only the Adults count is shown as pax. Children are not
                                    // added in on this sheet.
                                    pWordApp.Selection.InsertAfter(pRes.Adults.ToString());
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Fax No:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter(mContact.FaxNumberWork);
                                    break;
                                case "mai6":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Ref No:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The reference number is the conference reservation ID
                                    // written in plain digits.
                                    pWordApp.Selection.InsertAfter(pRes.ConfResID.ToString());
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Email:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter(mContact.EmailAddress);
                                    break;
                                case "mai7":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Co-ordinator:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The co-ordinator is the display name for the reservation's
                                    // UserID, not for its contact.
                                    pWordApp.Selection.InsertAfter(SdlCache.DisplayName(pRes.UserID));
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    pWordApp.Selection.InsertAfter("Address:");
                                    pWordApp.Selection.MoveRight(
                                                                ref unit,
                                                                ref RowDelete,
                                                                ref move);
                                    // The three postal parts are joined with single spaces. Empty
                                    // parts still leave their spaces, so the gaps can double.
                                    pWordApp.Selection.InsertAfter(mContact.AddressPostalAddress + " " + mContact.AddressPostalCity + " " + mContact.AddressPostalCode);
                                    break;
                                // Lists the venue reservations under a "Venues :" label, one per
                                // table row.
                                case "venues":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Venues :");
                                    // Reset so this list starts in the label's own row even if an
                                    // earlier list has already set the flag to false.
                                    FirstLine = true;
                                    // With no venues only the label is written and the table keeps
                                    // its single row.
                                    if (pVenues != null)
                                    {
                                        for (int i = 0; i < pVenues.Length; i++)
                                        {
                                            // The first item goes into the cell to the right of
                                            // the label. Later items each need a new row. For
                                            // example, three venues fill the label row and two
                                            // inserted rows.
                                            if (FirstLine)
                                            {
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                FirstLine = false;
                                            }
                                            else
                                            {
                                                // Adds one row under the current row for the next
                                                // item.
                                                pWordApp.Selection.InsertRowsBelow(
                                                    ref RowDelete);
                                                // Returns to the start of the line, which is the
                                                // first cell of the new row.
                                                pWordApp.Selection.HomeKey(
                                                    ref unitR,
                                                    ref move);
                                                // Steps into the second cell so the item lines up
                                                // under the first one and the label column stays
                                                // empty.
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                            }
                                            // Each line is the arrival date as a short date, the
                                            // product name and the folio, which is the
                                            // ReservationID, separated by " - ". It ends with a
                                            // space.
                                            pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString()
                                                                        + " - " + SdlCache.GetProductName(pVenues[i].ProductID) + " - Folio : " + pVenues[i].ReservationID + " ");
                                        }
                                    }
                                    break;
                                // Same row handling as "venues", but each line shows the product
                                // description and the arrival and departure dates instead of the
                                // folio.
                                case "venues2":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Venues :");
                                    FirstLine = true;
                                    if (pVenues != null)
                                    {
                                        for (int i = 0; i < pVenues.Length; i++)
                                        {
                                            if (FirstLine)
                                            {
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                FirstLine = false;
                                            }
                                            else
                                            {
                                                pWordApp.Selection.InsertRowsBelow(
                                                    ref RowDelete);
                                                pWordApp.Selection.HomeKey(
                                                    ref unitR,
                                                    ref move);
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                            }
                                            // Uses the product description rather than the product
                                            // name, followed by the two short dates.
                                            pWordApp.Selection.InsertAfter(SdlCache.GetProductDescription(pVenues[i].ProductID)
                                                                        + " - " + pVenues[i].DateArrival.ToShortDateString() + " - " + pVenues[i].DateDeparture.ToShortDateString() + " ");
                                        }
                                    }
                                    break;
                                // Lists the accommodation reservations with the same
                                // one-row-per-item pattern as the venue lists.
                                case "accom":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Accommodation :");
                                    FirstLine = true;
                                    if (pAccom != null)
                                    {
                                        for (int i = 0; i < pAccom.Length; i++)
                                        {
                                            if (FirstLine)
                                            {
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                FirstLine = false;
                                            }
                                            else
                                            {
                                                pWordApp.Selection.InsertRowsBelow(
                                                    ref RowDelete);
                                                pWordApp.Selection.HomeKey(
                                                    ref unitR,
                                                    ref move);
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                            }
                                            // Besides date, product name and folio, each line adds
                                            // the guest's title and surname, looked up from the
                                            // accommodation's ContactID.
                                            pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString()
                                                                        + " - " + SdlCache.GetProductName(pAccom[i].ProductID) + " - Folio : " + pAccom[i].ReservationID + " - " + SdlDB.DBServer.GetContactTitleSurname(pAccom[i].ContactID) + " ");
                                        }
                                    }
                                    break;
                                // The bookmarks seq1 to seq11 each show the setup type whose
                                // DisplaySequence matches the number in the name. Where several
                                // types share a number, the first in list order is used.
                                case "seq1":
                                    // When no type has this sequence, FirstOrDefault gives the
                                    // default value of ConferenceSetupTypeStruct, and that value
                                    // is what is passed on.
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 1).FirstOrDefault();
                                    // The setup type's name and ConferenceSetupTypeID are handed
                                    // to fillBookmark together with the venues, so the same helper
                                    // serves both the setup sections here and the quotation's
                                    // sections.
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq2":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 2).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq3":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 3).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq4":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 4).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq5":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 5).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq6":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 6).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq7":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 7).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq8":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 8).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq9":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 9).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq10":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 10).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq11":
                                    mType = pConferenceSetupTypes.Where(T => T.DisplaySequence == 11).FirstOrDefault();
                                    fillBookmark(wrdBookmark, mType.Name, mType.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                            }
                        }
                        // Runs only after every bookmark has been filled, so each venue's product
                        // name already appears in the document when findAndFormatText searches for
                        // it.
                        if (pVenues != null)
                        {
                            for (int i = 0; i < pVenues.Length; i++)
                            {
                                // Called once per venue, so a product name shared by two venues is
                                // passed twice. The flags given are true, true and false.
                                findAndFormatText(SdlCache.GetProductName(pVenues[i].ProductID),
                                                            true, true,
                                                            false, pWordApp);
                            }
                        }
                    }
                    break;
                #endregion
                #region Quotation
                // The quotation. Priced lines add into TotalPrice, and the grand total is written
                // only after this first pass has finished.
                default:
                    {
                        // Declared inside this block, so only the quotation keeps a grand total.
                        // It collects the venue, accommodation and levy amounts. Sections filled
                        // through fillBookmark are not added here.
                        decimal TotalPrice = 0;
                        foreach (Microsoft.Office.Interop.Word.Bookmark wrdBookmark in pWordApp.ActiveDocument.Bookmarks)
                        {
                            switch (wrdBookmark.Name)
                            {
                                // Writes "Venue Hire" and then one priced row per venue.
                                case "ven":
                                    {
                                        wrdBookmark.Select();
                                        pWordApp.Selection.InsertAfter("Venue Hire");
                                        FirstLine = true;
                                        if (pVenues != null)
                                        {
                                            // Each venue fills four cells after the heading cell:
                                            // description, adults, currency symbol and amount. For
                                            // example, two venues use the heading row and one
                                            // inserted row, and the inserted row's first cell
                                            // stays blank.
                                            for (int i = 0; i < pVenues.Length; i++)
                                            {
                                                if (FirstLine)
                                                {
                                                    pWordApp.Selection.MoveRight(
                                                        ref unit,
                                                        ref RowDelete,
                                                        ref move);
                                                    FirstLine = false;
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.InsertRowsBelow(
                                                        ref RowDelete);
                                                    pWordApp.Selection.HomeKey(
                                                        ref unitR,
                                                        ref move);
                                                    pWordApp.Selection.MoveRight(
                                                        ref unit,
                                                        ref RowDelete,
                                                        ref move);
                                                }
                                                // The description cell holds the arrival short date
                                                // and the product name.
                                                pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString()
                                                                            + " - " + SdlCache.GetProductName(pVenues[i].ProductID) + " ");
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                // The quantity cell holds the Adults count only.
                                                pWordApp.Selection.InsertAfter(pVenues[i].Adults + " ");
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                // The currency symbol from the active venue info
                                                // gets a cell of its own, in front of the amount
                                                // cell.
                                                pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);

                                                // The amount for a venue is the sum of every
                                                // transaction on the same ProductID that came from
                                                // this venue's booking. For example, two
                                                // transactions of 1500.00 and 250.00 on it print
                                                // 1750.00. Two venues with the same product each
                                                // show only their own charges.
                                                TotPrice = 0;
                                                // With no transactions the venue's amount stays
                                                // 0.00.
                                                if (pTrans != null)
                                                {
                                                    foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo Ttrans in pTrans)
                                                    {
                                                        if (Ttrans.mProductID == pVenues[i].ProductID && Ttrans.mOriginalReservationID == pVenues[i].ReservationID)
                                                        {
                                                            TotPrice += Ttrans.mAmount;
                                                        }
                                                    }
                                                }
                                                // The custom format copies the cached currency
                                                // symbol in front of the number, so with the symbol
                                                // "$" a sum of 1750 prints as "$1750.00" in the cell
                                                // next to the separate symbol cell.
                                                pWordApp.Selection.InsertAfter(TotPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                                // Adds the venue's amount to the grand total. For
                                                // example, venues of 1750.00 and 600.00 add 2350.00.
                                                TotalPrice += TotPrice;
                                            }
                                        }
                                    }
                                    break;
                                // This and the following sections pass a heading and a transaction
                                // type, cast to int, to fillBookmark. Whatever they show is not
                                // added to TotalPrice.
                                case "tec":
                                    {
                                        fillBookmark(wrdBookmark, "Technical", (int)BrameviaTransaction.mTransType.EquipmentRequired, pWordApp, pVenues);
                                    }
                                    break;
                                case "cat":
                                    {
                                        fillBookmark(wrdBookmark, "Catering", (int)BrameviaTransaction.mTransType.CateringMealPackage, pWordApp, pVenues);
                                    }
                                    break;
                                case "flo":
                                    {
                                        fillBookmark(wrdBookmark, "Flowers", (int)BrameviaTransaction.mTransType.Flowers, pWordApp, pVenues);
                                    }
                                    break;
                                case "lin":
                                    {
                                        fillBookmark(wrdBookmark, "Linen", (int)BrameviaTransaction.mTransType.Linen, pWordApp, pVenues);
                                    }
                                    break;
                                case "oth":
                                    {
                                        fillBookmark(wrdBookmark, "Other", (int)BrameviaTransaction.mTransType.OtherRequirements, pWordApp, pVenues);
                                    }
                                    break;
                                case "diet":
                                    {
                                        // The "Dietary Requirements" section is keyed to the
                                        // Breakfast transaction type.
                                        fillBookmark(wrdBookmark, "Dietary Requirements", (int)BrameviaTransaction.mTransType.Breakfast, pWordApp, pVenues);
                                    }
                                    break;
                                case "runo":
                                    {
                                        fillBookmark(wrdBookmark, "Running Order", (int)BrameviaTransaction.mTransType.RunningOrder, pWordApp, pVenues);
                                    }
                                    break;
                                case "set":
                                    {
                                        fillBookmark(wrdBookmark, "Setup", (int)BrameviaTransaction.mTransType.Setup, pWordApp, pVenues);
                                    }
                                    break;
                                case "spec":
                                    {
                                        fillBookmark(wrdBookmark, "Spec. Instructions", (int)BrameviaTransaction.mTransType.SpecialInstructions, pWordApp, pVenues);
                                    }
                                    break;
                                // Writes "Accommodation" and then one priced row per accommodation
                                // reservation, laid out the same way as the venue rows.
                                case "acc":
                                    {
                                        wrdBookmark.Select();
                                        pWordApp.Selection.InsertAfter("Accommodation");
                                        FirstLine = true;
                                        if (pAccom != null)
                                        {
                                            for (int i = 0; i < pAccom.Length; i++)
                                            {
                                                if (FirstLine)
                                                {
                                                    pWordApp.Selection.MoveRight(
                                                        ref unit,
                                                        ref RowDelete,
                                                        ref move);
                                                    FirstLine = false;
                                                }
                                                else
                                                {
                                                    pWordApp.Selection.InsertRowsBelow(
                                                        ref RowDelete);
                                                    pWordApp.Selection.HomeKey(
                                                        ref unitR,
                                                        ref move);
                                                    pWordApp.Selection.MoveRight(
                                                        ref unit,
                                                        ref RowDelete,
                                                        ref move);
                                                }
                                                // Unlike the venue rows, this description cell uses
                                                // the product description rather than the product
                                                // name.
                                                pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString()
                                                                            + " - " + SdlCache.GetProductDescription(pAccom[i].ProductID) + " ");
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                // The quantity counts everyone on the booking. For
                                                // example, Adults 2, Child1 1, Child2 0 and Child3 1
                                                // print 4.
                                                pWordApp.Selection.InsertAfter((pAccom[i].Adults + pAccom[i].Child1 + pAccom[i].Child2 + pAccom[i].Child3) + " ");
                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);
                                                pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                                pWordApp.Selection.MoveRight(
                                                    ref unit,
                                                    ref RowDelete,
                                                    ref move);

                                                // Each accommodation line starts its sum from zero,
                                                // so amounts do not carry over from the row above.
                                                TotPrice = 0;

                                                if (pTrans != null)
                                                {
                                                    foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo Ttrans in pTrans)
                                                    {
                                                        // Uses the same rule as for venues: every
                                                        // transaction on the accommodation's ProductID
                                                        // that came from its booking counts, whatever
                                                        // its date or type.
                                                        if (Ttrans.mProductID == pAccom[i].ProductID && Ttrans.mOriginalReservationID == pAccom[i].ReservationID)
                                                        {
                                                            TotPrice += Ttrans.mAmount;
                                                        }
                                                    }
                                                }
                                                // Printed with the same symbol-prefixed format as
                                                // the venue amounts.
                                                pWordApp.Selection.InsertAfter(TotPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                                // Adds the accommodation amount to the grand total,
                                                // after any venue amounts already in it.
                                                TotalPrice += TotPrice;
                                            }
                                        }
                                    }
                                    break;
                                case "bar":
                                    {
                                        fillBookmark(wrdBookmark, "Bar", (int)BrameviaTransaction.mTransType.BarPackage, pWordApp, pVenues);
                                    }
                                    break;
                                case "sta":
                                    {
                                        fillBookmark(wrdBookmark, "Staff", (int)BrameviaTransaction.mTransType.StaffRequired, pWordApp, pVenues);
                                    }
                                    break;
                                // A single row: the "Levies" label, the currency symbol cell and
                                // the levy sum.
                                case "levy":
                                    {
                                        wrdBookmark.Select();
                                        pWordApp.Selection.InsertAfter("Levies");
                                        pWordApp.Selection.MoveRight(
                                                        ref unit,
                                                        ref RowDelete,
                                                        ref move);
                                        pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                        pWordApp.Selection.MoveRight(
                                            ref unit,
                                            ref RowDelete,
                                            ref move);
                                        TotPrice = 0;

                                        if (pTrans != null)
                                        {
                                            foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo Ttrans in pTrans)
                                            {
                                                // Every transaction with a positive mLevyID counts,
                                                // whatever its product or reservation. For example,
                                                // levy lines of 50.00 and 70.00 print 120.00.
                                                if (Ttrans.mLevyID > 0)
                                                {
                                                    TotPrice += Ttrans.mAmount;
                                                }
                                            }
                                        }
                                        pWordApp.Selection.InsertAfter(TotPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                        // The levy sum joins the grand total like a venue or
                                        // accommodation line.
                                        TotalPrice += TotPrice;
                                    }
                                    break;
                                // The deposit row always prints the text "0.00". Nothing from the
                                // reservation or its transactions is read here.
                                case "depos":
                                    {
                                        wrdBookmark.Select();
                                        pWordApp.Selection.InsertAfter("Deposit Due");
                                        pWordApp.Selection.MoveRight(
                                            ref unit,
                                            ref RowDelete,
                                            ref move);
                                        pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                        pWordApp.Selection.MoveRight(
                                            ref unit,
                                            ref RowDelete,
                                            ref move);

                                        pWordApp.Selection.InsertAfter("0.00 ");
                                    }
                                    break;
                                // A header line for the transaction list, written as plain text
                                // separated by tabs rather than in table cells, in six columns.
                                case "TRan_Hd":
                                    {
                                        wrdBookmark.Select();
                                        pWordApp.Selection.InsertAfter("Date");
                                        // Character 9 is a tab. It separates the columns, so the
                                        // template's tab stops decide where they line up.
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter("Description");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter("Qty");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter("Unit Price");
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        // The tax column is titled with the default tax name from
                                        // the cache.
                                        pWordApp.Selection.InsertAfter(SdlCache.GetDefaultTaxName());
                                        pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter("Total");
                                    }
                                    break;
                                // Lists only the transactions that belong to the reservation's
                                // agent or its contact, one paragraph per transaction under the
                                // TRan_Hd header.
                                case "TRans":
                                    {
                                        wrdBookmark.Select();
                                        if (pTrans != null)
                                        {
                                            foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo Ttrans in pTrans)
                                            {
                                                // && binds tighter than ||, so a line matches on (a
                                                // positive account equal to AgentID) or (a positive
                                                // contact equal to ContactID). For example, when
                                                // AgentID is 0 the account test can never pass and
                                                // only the contact decides.
                                                if (Ttrans.mAccountID > 0 && Ttrans.mAccountID == pRes.AgentID || (Ttrans.mContactID > 0 && Ttrans.mContactID == pRes.ContactID))
                                                {
                                                    // The columns are written in the same order as the
                                                    // TRan_Hd header: date, description, quantity, unit
                                                    // price, tax and total.
                                                    pWordApp.Selection.InsertAfter(Ttrans.mDateEffectiveShort);
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(Ttrans.mDescription);
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(Ttrans.mQuantity.ToString());
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                    // Unit price is the amount divided by the quantity.
                                                    // For example, 900.00 over 3 gives 300.00. A
                                                    // quantity of 0 prints a unit price of 0.00.
                                                    pWordApp.Selection.InsertAfter((Ttrans.mQuantity == 0 ? 0m : Ttrans.mAmount / Ttrans.mQuantity).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                                    // Each InsertAfter grows the selection to cover the
                                                    // new text, so the next insert lands after it and
                                                    // the columns stay in order.
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                    // The tax column shows the transaction's mTax with
                                                    // the symbol-prefixed format.
                                                    pWordApp.Selection.InsertAfter(Ttrans.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                    pWordApp.Selection.InsertAfter(Ttrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                                    // Character 13 is a carriage return, which Word
                                                    // turns into a paragraph mark, so each transaction
                                                    // takes a line of its own.
                                                    pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Lists every transaction with no filter and no tax value. It
                                // pairs with the TRan_Hd2 header.
                                case "TRans2":
                                    {
                                        wrdBookmark.Select();
                                        if (pTrans != null)
                                        {
                                            foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo Ttrans in pTrans)
                                            {
                                                pWordApp.Selection.InsertAfter(Ttrans.mDateEffectiveShort);
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(Ttrans.mDescription);
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(Ttrans.mQuantity.ToString());
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                // As on the other transaction lines, a quantity of 0
                                                // prints a unit price of 0.00.
                                                pWordApp.Selection.InsertAfter((Ttrans.mQuantity == 0 ? 0m : Ttrans.mAmount / Ttrans.mQuantity).ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                                // Two tabs in a row leave the tax column empty, so
                                                // the total still lines up under "Total" in the
                                                // TRan_Hd2 header.
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                                pWordApp.Selection.InsertAfter(Ttrans.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                                pWordApp.Selection.InsertAfter(Convert.ToChar(13).ToString());
                                            }
                                        }
                                    }
                                    break;
                                // Unlike TRan_Hd, this header is written only when pTrans is not
                                // null, so without transactions the bookmark stays empty.
                                case "TRan_Hd2":
                                    {
                                        wrdBookmark.Select();
                                        if (pTrans != null)
                                        {
                                            pWordApp.Selection.InsertAfter("Date");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("Description");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("Qty");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("Unit price");
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                            // A second tab here keeps a blank column where TRan_Hd
                                            // has the tax name, matching the rows written for
                                            // TRans2.
                                            pWordApp.Selection.InsertAfter(Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter("Total");
                                        }
                                    }
                                    break;
                            }
                        }
                        // A second pass over the bookmarks, so the grand total is written only
                        // after every priced section has added to TotalPrice, whatever position
                        // "tot" has in the Bookmarks collection.
                        foreach (Microsoft.Office.Interop.Word.Bookmark wrdBookmark in pWordApp.ActiveDocument.Bookmarks)
                        {
                            switch (wrdBookmark.Name)
                            {
                                // The "Total Due" row has the same three cells as the levy row:
                                // label, currency symbol and amount.
                                case "tot":
                                    wrdBookmark.Select();
                                    pWordApp.Selection.InsertAfter("Total Due");
                                    pWordApp.Selection.MoveRight(
                                        ref unit,
                                        ref RowDelete,
                                        ref move);
                                    pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                    pWordApp.Selection.MoveRight(
                                        ref unit,
                                        ref RowDelete,
                                        ref move);

                                    // This amount uses the plain "0.00" format with no symbol
                                    // prefix, so venue totals of 2350.00, accommodation of 800.00
                                    // and levies of 120.00 print "3270.00".
                                    pWordApp.Selection.InsertAfter(TotalPrice.ToString("0.00") + " ");
                                    break;
                            }
                        }
                    }
                    break;
            }
            #endregion
            // Returns the same application object that was passed in. The changes are made to its
            // active document in place.
            return pWordApp; 
        }
    }
}
