/*
 * Fills the named bookmarks of the Word document open in a running Word instance with conference
 * booking data. The report kind picks one of two bookmark sets: a function sheet with contact
 * details, venue and accommodation lists and setup-type sections, or a priced layout with venue,
 * accommodation, levy, deposit and transaction rows. For each bookmark the code selects it, types
 * text at the selection, moves cell by cell and inserts table rows, so the tables are built in
 * place. Priced rows add into a running total, and a second pass over the bookmarks writes that
 * total once every other bookmark has been handled. Section tables are passed to fillBookmark and
 * venue names are emphasised through findAndFormatText, both members of this partial class.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using JalvaVel.LordaliaWCF;
using static DorraVan.SulConferenceReports;

using Application = Microsoft.Office.Interop.Word.Application;

namespace DorraVan {
    public partial class BookmarkClass {
        /// <summary>
        /// Writes into pWordApp.ActiveDocument and returns the same Application, so the caller
        /// keeps working with the filled document. The document must already hold the bookmarks
        /// this report kind uses: names with no case are ignored, and missing names are simply not
        /// filled. pVenues, pAccom and pTrans may be null and then leave their sections empty or at
        /// zero. pActiveVenue is read only on the non-function-sheet path. pRes is dereferenced
        /// throughout the function sheet and by the TRans bookmark.
        /// </summary>
        public Application LoadConferenceBookMarks(Application pWordApp, List<BrameviaTransaction.sTransDispInfo> pTrans, BrameviaReservation[] pVenues, ConfReports pRep, BrameviaReservation[] pAccom, SdlVenueInfo pActiveVenue, List<ConferenceSetupTypeStruct> pConferenceSetupTypes, BrameviaReservation pRes) {
            // Keeps the reservation in the shared field mRes for other members of this partial
            // class; it is set first so it is in place before any helper below is called.
            mRes = pRes;

            // True while the current list bookmark has written no row yet. The first item then
            // goes into the cell to the right of the label, and each later item needs a new table
            // row first. Every list case resets it to true before its loop.
            var rowCount = true;
            // Word interop Selection methods take their arguments as ref object. The move amount
            // (one), the units (a table cell, or a line for HomeKey) and the move type are boxed
            // once here and reused by every move below. With wdMove the selection moves instead of
            // extending.
            object count = 1;
            object unit = WdUnits.wdCell;
            object move = WdUnits.wdLine;
            object movement = WdMovementType.wdMove;
            // Running total of the priced rows: venue hire rows, accommodation rows and the levy
            // row add to it, and the tot bookmark prints it in the second pass. Example: venues at
            // 1500.00 and 800.00, accommodation at 1200.00 and levies of 75.00 give 3575.00.
            decimal LevyTotal = 0;

            object start = 1;

            // Only the function sheet has its own bookmark set; every other report kind falls to
            // the default branch with the priced bookmark set.
            switch (pRep) {
                case ConfReports.funcSheet: {
                        // Function Sheet 
                        var lastConfInfo = new ConferenceSetupTypeStruct();

                        // Loads the setup types through the ref parameter when the caller passed
                        // none, because the seq bookmarks below query this list.
                        if (pConferenceSetupTypes == null)
                            getConferenceSetupTypes(pRep, ref pConferenceSetupTypes);

                        // Looks up the booking contact in the cache. When it is absent, contact -1
                        // is loaded from the database server, so the contact fields below still
                        // have an object to read.
                        SdlContact contact = JalvaVel.SdlCache.GetContact(pRes.ContactID);

                        if (contact == null) {
                            contact = JalvaVel.SdlDB.DBServer.LoadContact(-1);
                        }
                        // Each bookmark is matched by name; names with no case below are left as
                        // they are.
                        foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks) {
                            switch (mark.Name) {
                                case "cname":
                                    mark.Select();
                                    // Title line: the cached active venue name followed by a fixed
                                    // suffix.
                                    pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.ActiveVenueName + " - FUNCTION SHEET");
                                    break;
                                // Each mai bookmark fills four cells of one table row: a label,
                                // its value, a second label and its value. InsertAfter extends the
                                // selection over the new text, and MoveRight by one cell then puts
                                // the selection into the next cell. The bookmark must therefore
                                // sit in a cell with at least three cells after it in reading
                                // order.
                                case "mai1":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Function Name:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(pRes.GroupName);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Company Name:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // The company name is resolved from the reservation's
                                    // other-account ID through the database server.
                                    pWordApp.Selection.InsertAfter(JalvaVel.SdlDB.DBServer.GetAccountName(pRes.OtherAccID));
                                    break;
                                case "mai2":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Function Date:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // Arrival date written with a two-digit day, the full month
                                    // name and a four-digit year.
                                    pWordApp.Selection.InsertAfter(pRes.DateArrival.ToString("dd MMMM yyyy"));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Contact Person:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // Uses the fallback contact's name when the cache lookup found
                                    // nothing.
                                    pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.DisplayName(contact));
                                    break;
                                case "mai3":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Function Type:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // Function type name resolved from the reservation's
                                    // conference type ID.
                                    pWordApp.Selection.InsertAfter(JalvaVel.SdlDB.DBServer.GetConferenceTypeName(pRes.ConferenceTypeID));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Telephone No:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(contact.TelNumberWork);
                                    break;
                                case "mai4":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Start Time:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(pRes.StartTime);
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Cell No:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(contact.TelNumberCell);
                                    break;
                                case "mai5":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Pax:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // Pax here is the adult count only.
                                    pWordApp.Selection.InsertAfter(pRes.Adults.ToString());
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Fax No:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(contact.FaxNumberWork);
                                    break;
                                case "mai6":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Ref No:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // The reference number is the conference reservation ID.
                                    pWordApp.Selection.InsertAfter(pRes.ConfResID.ToString());
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Email:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter(contact.EmailAddress);
                                    break;
                                case "mai7":
                                    mark.Select();
                                    pWordApp.Selection.InsertAfter("Co-ordinator:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // The co-ordinator is the display name of the user stored on
                                    // the reservation.
                                    pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.DisplayName(pRes.UserID));
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    pWordApp.Selection.InsertAfter("Address:");
                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                    // Postal address, city and code joined by single spaces; an
                                    // empty part still leaves its separating space.
                                    pWordApp.Selection.InsertAfter(contact.AddressPostalAddress + " " + contact.AddressPostalCity + " " + contact.AddressPostalCode);
                                    break;
                                #region Venues

                                // List layout shared by venues, venues2 and accom. The label stays
                                // in the bookmark cell and the first item goes into the cell to
                                // its right. Each later item inserts a row below, HomeKey by line
                                // returns to the row start, and one cell right puts it in the same
                                // column as the first item. Three venues give the label row plus
                                // two added rows; a null or empty array leaves only the label.
                                case "venues": {
                                        mark.Select();
                                        pWordApp.Selection.InsertAfter("Venues :");
                                        rowCount = true;
                                        if (pVenues != null) {
                                            for (var i = 0; i < pVenues.Length; i++) {
                                                if (!rowCount) {
                                                    pWordApp.Selection.InsertRowsBelow(ref count);
                                                    pWordApp.Selection.HomeKey(ref move, ref movement);
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                else {
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                // Each venue line holds the arrival date, the
                                                // product name and the reservation ID shown as the
                                                // folio.
                                                pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString() + " - " + JalvaVel.SdlCache.GetProductName(pVenues[i].ProductID) +
                                                    " - Folio : " + pVenues[i].ReservationID + " ");
                                                rowCount = false;
                                            }
                                        }
                                        break;
                                    }

                                case "venues2": {
                                        mark.Select();
                                        pWordApp.Selection.InsertAfter("Venues :");
                                        rowCount = true;
                                        if (pVenues != null) {
                                            for (var i = 0; i < pVenues.Length; i++) {
                                                if (!rowCount) {
                                                    pWordApp.Selection.InsertRowsBelow(ref count);
                                                    pWordApp.Selection.HomeKey(ref move, ref movement);
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                else {
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                // venues2 shows the product description with arrival
                                                // and departure dates instead of the folio.
                                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetProductDescription(pVenues[i].ProductID) + " - " + pVenues[i].DateArrival.ToShortDateString() +
                                                    " - " + pVenues[i].DateDeparture.ToShortDateString() + " ");
                                                rowCount = false;
                                            }
                                        }
                                        break;
                                    }

                                case "accom": {
                                        mark.Select();
                                        pWordApp.Selection.InsertAfter("Accommodation :");
                                        rowCount = true;
                                        if (pAccom != null) {
                                            for (var i = 0; i < pAccom.Length; i++) {
                                                if (!rowCount) {
                                                    pWordApp.Selection.InsertRowsBelow(ref count);
                                                    pWordApp.Selection.HomeKey(ref move, ref movement);
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                else {
                                                    pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                                }
                                                // Accommodation lines add the guest's title and
                                                // surname, looked up from each reservation's
                                                // contact, after the folio.
                                                pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString() + " - " + JalvaVel.SdlCache.GetProductName(pAccom[i].ProductID) +
                                                    " - Folio : " + pAccom[i].ReservationID + " - " + JalvaVel.SdlDB.DBServer.GetContactTitleSurname(pAccom[i].ContactID) + " ");
                                                rowCount = false;
                                            }
                                        }
                                        break;
                                    }

                                #endregion Venues

                                case "seq1":
                                    // Each seqN bookmark takes the first setup type, in list
                                    // order, whose DisplaySequence equals N, and passes its Name
                                    // and ConferenceSetupTypeID to fillBookmark with the venues.
                                    // When no type has that sequence, FirstOrDefault yields the
                                    // type's default value and its fields are passed on unchanged.
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 1).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq2":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 2).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq3":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 3).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq4":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 4).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq5":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 5).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq6":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 6).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq7":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 7).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq8":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 8).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq9":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 9).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq10":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 10).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                                case "seq11":
                                    lastConfInfo = pConferenceSetupTypes.Where(T => T.DisplaySequence == 11).FirstOrDefault();
                                    fillBookmark(mark, lastConfInfo.Name, lastConfInfo.ConferenceSetupTypeID, pWordApp, pVenues);
                                    break;
                            }
                        }
                        // Runs after every bookmark is filled, so the venue names already written
                        // into the document can be found and formatted. A product booked more than
                        // once is searched for once per venue entry.
                        if (pVenues != null)
                            for (var i = 0; i < pVenues.Length; i++) {
                                // set formatting of all venues to bold underline
                                findAndFormatText(JalvaVel.SdlCache.GetProductName(pVenues[i].ProductID), true, true, false, pWordApp);
                            }

                        break;
                    }

                // Every report kind other than the function sheet uses this priced layout, filled
                // in two passes over the bookmarks.
                default:
                    foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks) {
                        switch (mark.Name) {
                            #region TableMode ID 1

                            // Table mode
                            case "ven": {
                                // Venue hire table: each row is label or blank, description,
                                // adults, currency and total, so the bookmark cell needs four
                                // cells after it. Rows are added with the same first-row and
                                // later-row steps as the function sheet lists.
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Venue Hire");
                                rowCount = true;
                                if (pVenues != null) {
                                    for (var i = 0; i < pVenues.Length; i++) {
                                        if (!rowCount) {
                                            pWordApp.Selection.InsertRowsBelow(ref count);
                                            pWordApp.Selection.HomeKey(ref move, ref movement);
                                            pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        }
                                        else {
                                            pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        }

                                        pWordApp.Selection.InsertAfter(pVenues[i].DateArrival.ToShortDateString() + " - " + JalvaVel.SdlCache.GetProductName(pVenues[i].ProductID) + " ");

                                        // Adults
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        // Venue rows count adults only; accommodation rows below
                                        // count every guest.
                                        pWordApp.Selection.InsertAfter(pVenues[i].Adults + " ");

                                        // currency
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        // The active venue's currency symbol goes in its own cell.
                                        pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                        // now total
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        // Example: charges of 1000.00 and 250.00 with this venue's
                                        // product and original reservation sum to 1250.00, which
                                        // is written in the next cell and added to LevyTotal.
                                        decimal tot = 0;
                                        if (pTrans != null)
                                            foreach (BrameviaTransaction.sTransDispInfo info in pTrans) {
                                                // Matches by product and by the booking the charge
                                                // came from. Every transaction of this venue's
                                                // booking with its ProductID is summed into this
                                                // row. With no transactions, or a null list, the
                                                // row shows zero.
                                                if (info.mProductID == pVenues[i].ProductID && info.mOriginalReservationID == pVenues[i].ReservationID)
                                                    tot += info.mAmount;
                                            }
                                        // The custom format puts the cached currency symbol before
                                        // the number and always shows two decimals, so 1250 prints
                                        // as the symbol followed by 1250.00.
                                        pWordApp.Selection.InsertAfter(tot.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                        // Feeds the Total Due row written in the second pass.
                                        LevyTotal += tot;
                                        rowCount = false;
                                    }
                                }
                                break;
                            }

                            #endregion TableMode ID 1

                            #region Tables

                            // Tables mode
                            case "tec":
                                // Each section bookmark passes a heading and a fixed number to
                                // fillBookmark. The number goes into the argument that the
                                // function sheet fills from ConferenceSetupTypeID, so each
                                // bookmark is tied to one setup type ID.
                                fillBookmark(mark, "Technical", 3, pWordApp, pVenues);
                                break;

                            case "cat":
                                fillBookmark(mark, "Catering", 7, pWordApp, pVenues);
                                break;

                            case "flo":
                                fillBookmark(mark, "Flowers", 4, pWordApp, pVenues);
                                break;

                            case "lin":
                                fillBookmark(mark, "Linen", 6, pWordApp, pVenues);
                                break;

                            case "oth":
                                fillBookmark(mark, "Other", 10, pWordApp, pVenues);
                                break;

                            case "diet":
                                fillBookmark(mark, "Dietary Requirements", 11, pWordApp, pVenues);
                                break;

                            case "runo":
                                fillBookmark(mark, "Running Order", 1, pWordApp, pVenues);
                                break;

                            case "set":
                                fillBookmark(mark, "Setup", 2, pWordApp, pVenues);
                                break;

                            case "spec":
                                fillBookmark(mark, "Spec. Instructions", 9, pWordApp, pVenues);
                                break;

                            #endregion Tables

                            #region TableMode ID 2

                            // Table mode
                            case "acc": {
                                // Accommodation table with the same five-cell row layout as venue
                                // hire. It shows the product description instead of the name and
                                // counts every guest.
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Accommodation");
                                rowCount = true;
                                if (pAccom != null) {
                                    for (var i = 0; i < pAccom.Length; i++) {
                                        if (!rowCount) {
                                            pWordApp.Selection.InsertRowsBelow(ref count);
                                            pWordApp.Selection.HomeKey(ref move, ref movement);
                                            pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        }
                                        else {
                                            pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        }

                                        pWordApp.Selection.InsertAfter(pAccom[i].DateArrival.ToShortDateString() + " - " + JalvaVel.SdlCache.GetProductDescription(pAccom[i].ProductID) + " ");

                                        // Adults
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        // The guest count adds the adults and the three child
                                        // counts: 2 adults with children counts 1, 0 and 0 print
                                        // 3.
                                        pWordApp.Selection.InsertAfter((pAccom[i].Adults + pAccom[i].Child1 + pAccom[i].Child2 + pAccom[i].Child3) + " ");

                                        // currency
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");

                                        // now total
                                        pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                        decimal tot = 0;
                                        if (pTrans != null)
                                            foreach (BrameviaTransaction.sTransDispInfo info in pTrans) {
                                                // Same product-and-original-reservation match as the
                                                // venue rows; an accommodation with no matching
                                                // charges prints zero.
                                                if (info.mProductID == pAccom[i].ProductID && info.mOriginalReservationID == pAccom[i].ReservationID)
                                                    tot += info.mAmount;
                                            }
                                        pWordApp.Selection.InsertAfter(tot.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                        LevyTotal += tot;
                                        rowCount = false;
                                    }
                                }

                                break;
                            }

                            #endregion TableMode ID 2

                            #region Tables

                            case "bar":
                                // Bar and staff sections go through fillBookmark in the same way
                                // as the other section bookmarks.
                                fillBookmark(mark, "Bar", 8, pWordApp, pVenues);
                                break;

                            case "sta":
                                fillBookmark(mark, "Staff", 5, pWordApp, pVenues);
                                break;

                            #endregion Tables

                            #region Harware Specific

                            // Levies row: label, currency symbol, then the sum of every
                            // transaction with a levy ID above zero. This takes in all of pTrans,
                            // not one venue or reservation. Levy charges of 40.00 and 35.00 print
                            // 75.00 and add 75.00 to LevyTotal.
                            case "levy":
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Levies");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);

                                decimal total = 0;
                                if (pTrans != null)
                                    foreach (BrameviaTransaction.sTransDispInfo info in pTrans) {
                                        if (info.mLevyID > 0)
                                            total += info.mAmount;
                                    }
                                pWordApp.Selection.InsertAfter(total.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00") + " ");
                                LevyTotal += total;
                                break;

                            case "depos":
                                // The deposit row always prints a fixed 0.00 and adds nothing to
                                // LevyTotal.
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Deposit Due");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                pWordApp.Selection.InsertAfter("0.00 ");
                                break;

                            case "TRan_Hd":
                                // Header for the TRans lines. Character 9 is a tab, so the columns
                                // line up on the document's tab stops rather than on table cells.
                                // The tax column is headed with the default tax name.
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Date");
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Description");
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Qty");
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Unit Price");
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter(JalvaVel.SdlCache.GetDefaultTaxName());
                                pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                pWordApp.Selection.InsertAfter("Total");

                                break;

                            case "TRans":
                                // Writes one tab-separated line per kept transaction and ends each
                                // with character 13, a paragraph mark, so every transaction starts
                                // a new paragraph.
                                mark.Select();
                                if (pTrans != null) {
                                    foreach (BrameviaTransaction.sTransDispInfo info in pTrans) {
                                        // && binds tighter than ||. A transaction is kept when its
                                        // account is set and equals the reservation's agent, or
                                        // when its contact is set and equals the reservation's
                                        // contact; a zero ID never matches.
                                        if (info.mAccountID > 0 && info.mAccountID == pRes.AgentID || info.mContactID > 0 && info.mContactID == pRes.ContactID) {
                                            pWordApp.Selection.InsertAfter(info.mDateEffectiveShort);
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(info.mDescription);
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(info.mQuantity.ToString());
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            // Unit price is amount over quantity, shown as zero
                                            // when the quantity is zero so there is no division by
                                            // zero. An amount of 300.00 for 4 units prints 75.00.
                                            pWordApp.Selection.InsertAfter(((info.mQuantity == 0 ? 0m : info.mAmount / info.mQuantity)).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            // The transaction's tax amount fills the column headed
                                            // by the default tax name.
                                            pWordApp.Selection.InsertAfter(((info.mTax)).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                            pWordApp.Selection.InsertAfter(info.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                            pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                        }
                                    }
                                }
                                break;

                            case "TRans2":
                                // Lists every transaction with no agent or contact filter. Writing
                                // two tabs in a row leaves the tax column empty, matching the
                                // TRan_Hd2 header.
                                mark.Select();
                                if (pTrans != null) {
                                    foreach (BrameviaTransaction.sTransDispInfo info in pTrans) {
                                        pWordApp.Selection.InsertAfter(info.mDateEffectiveShort);
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(info.mDescription);
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(info.mQuantity.ToString());
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(((info.mQuantity == 0 ? 0m : info.mAmount / info.mQuantity)).ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                        pWordApp.Selection.InsertAfter(info.mAmount.ToString(JalvaVel.SdlCache.ActiveVenueCurrencySymbol + "0.00"));
                                        pWordApp.Selection.InsertAfter(System.Convert.ToChar(13).ToString());
                                    }
                                }
                                break;

                            case "TRan_Hd2":
                                // Header for TRans2 with an empty tax column; it is written only
                                // when a transaction list was passed.
                                mark.Select();
                                if (pTrans != null) {
                                    pWordApp.Selection.InsertAfter("Date");
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("Description");
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("Qty");
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("Unit price");
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter(System.Convert.ToChar(9).ToString());
                                    pWordApp.Selection.InsertAfter("Total");
                                }
                                break;

                            #endregion Harware Specific
                        }
                    }

                    // Second pass: Total Due is written only after the first pass has added every
                    // venue, accommodation and levy amount to LevyTotal, whatever order the
                    // bookmarks come back in.
                    foreach (Bookmark mark in pWordApp.ActiveDocument.Bookmarks) {
                        switch (mark.Name) {
                            case "tot":
                                mark.Select();
                                pWordApp.Selection.InsertAfter("Total Due");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                pWordApp.Selection.InsertAfter(pActiveVenue.CurrencySymbol + " ");
                                pWordApp.Selection.MoveRight(ref unit, ref count, ref movement);
                                // Unlike the other amounts, this format adds no currency symbol to
                                // the number; the symbol is only in the cell before it. A total of
                                // 3575 prints 3575.00.
                                pWordApp.Selection.InsertAfter(LevyTotal.ToString("0.00") + " ");
                                break;
                        }
                    }
                    break;
            }

            // Returns the Application that was passed in; all changes are in its active document.
            return pWordApp;
        }
    }
}
