/*
 * Builds an HTML document for a reservation or a cash sale, writes it to a time-stamped file in
 * the report path's Temp folder, and then emails it as an attachment or opens it. The document can
 * be a deposit, invoice, pro forma, waitlist or quotation, or a casual (cash sale) invoice or pro
 * forma. The constructor does all the work in one pass. It loads the active venue, settles the
 * reservation, contact and transaction rows, picks a header, and calls getInvoiceText for the
 * body. getInvoiceText reads only the fields the constructor has already set, and it asks the
 * three mayShow checks which optional venue sections to add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using System.Drawing.Imaging;
using System.Net;

namespace DorraVan  
{
    /// <summary>
    /// Each instance produces one document as a side effect of construction; no public member is
    /// left to call afterwards.
    /// </summary>
    public class SulHTMLDocumentClass
    {
        /// <summary>
        /// Invoice number printed on invoice types; when positive, the document date is that
        /// invoice's issue date instead of the current date.
        /// </summary>
        private int mInvoiceID;
        /// <summary>
        /// Display rows from the debtors transaction layout, already sorted when pDoSort is true;
        /// both the charge and payment passes of getInvoiceText walk this same list.
        /// </summary>
        private List<BrameviaTransaction.sTransDispInfo> mTrans;
        /// <summary>
        /// Reservation the document is about; for casual types it is whatever
        /// SdlDB.DBServer.LoadReservation() returns, not the caller's pRes.
        /// </summary>
        private BrameviaReservation mRes;
        /// <summary>
        /// Optional set of reservations; when non-null, the room count and the adult and child
        /// totals are taken over all of them instead of mRes alone.
        /// </summary>
        private List<BrameviaReservation> mReses;
        /// <summary>
        /// Selects the header, the reference line, whether the client block appears, the footer
        /// message and the venue flags consulted by the mayShow checks.
        /// </summary>
        private HTMLDocType mHTMLDocType;
        private bool mIsGuest = false;
        /// <summary>
        /// Set first in the constructor; every section of the document and all three mayShow checks
        /// read it, so it must be loaded before getInvoiceText runs.
        /// </summary>
        private SdlVenueInfo mActiveVenue = null;

        /// <summary>
        /// For non-casual types pRes must be non-null, because getInvoiceText reads its ID,
        /// voucher, group folio, dates and guest counts. pIsEmail chooses between sending and
        /// opening the file.
        /// </summary>
        public SulHTMLDocumentClass(HTMLDocType pHTMLDocType, int pInvoiceID, BrameviaReservation pRes, List<BrameviaReservation> pReses, List<BrameviaTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pDoSort = true)
        {

            // Whole HTML page, assembled in memory and written to disk in one call.
            string tLine;

            //
            //  Load the activa Venue information
            //
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
          

            // Casual documents have no real booking, so a reservation object is taken from the
            // database server; every other type keeps the one passed in.
            if (pHTMLDocType != HTMLDocType.CasualProforma && pHTMLDocType != HTMLDocType.CasualInvoice) mRes = pRes; else mRes = SdlDB.DBServer.LoadReservation();
            // When an account with a positive ID is given, the contact is replaced by one chosen
            // from the account's role on the reservation; any pContact passed in is discarded.
            if (pAccount != null && pAccount.accountID > 0)
            {
                //-- The pContact is for the Accounts Ledger Control.
                if (pContact == null) pContact = SdlDB.DBServer.LoadContact(-1);
                if (mRes != null)
                {
                    // If the account is the reservation's other account, the booker is addressed.
                    // If it is the agent, the payment contact is addressed. Otherwise, or when
                    // there is no reservation, the account's default contact is used.
                    if (mRes.OtherAccID == pAccount.accountID)
                        pContact = SdlDB.DBServer.LoadContact(mRes.BookedByContactID);
                    else if (mRes.AgentID == pAccount.accountID)
                        pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                    else
                        pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
                }
                else
                    pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
            }

            // These fields must be set before the transaction load and getInvoiceText below, which
            // read them.
            mIsGuest = pIsGuest;
            mReses = pReses;
            mInvoiceID = pInvoiceID;
            mHTMLDocType = pHTMLDocType;

            // The conference application uses its own transaction layout. Both calls receive the
            // debtors view, the document type and the sort flag, and only their Transactions list
            // is kept.
            if (SdlDB.CurrentApp == Apps.Conference)
            {
                var tTrans = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Debtors, mRes, pTrans, pHTMLDocType, pDoSort);
                mTrans = tTrans.Transactions;
            }
            else
            {
                var tTrans = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Debtors, mRes, pTrans, pHTMLDocType, pDoSort);
                mTrans = tTrans.Transactions;
            }

            string tDocHeader = string.Empty;
            // Types not listed here, such as DebtorInvoice and DebtorProForma, keep an empty
            // header, so the title line of the body is blank for them.
            switch (mHTMLDocType)
            {
                case HTMLDocType.Deposit:
                    tDocHeader = mActiveVenue.DepositHeader;
                    break;
                case HTMLDocType.Invoice:
                case HTMLDocType.CasualInvoice:
                    tDocHeader = mActiveVenue.InvoiceHeader;
                    break;
                case HTMLDocType.ProForma:
                case HTMLDocType.CasualProforma:
                    tDocHeader = mActiveVenue.ProFormaHeader;
                    break;
                case HTMLDocType.Waitlist:
                    tDocHeader = mActiveVenue.WaitlistHeader;
                    break;
                case HTMLDocType.Quotation:
                    tDocHeader = mActiveVenue.QuotationHeader;
                    break;
            }
            // The page is a fixed skeleton with an empty title; all visible content comes from
            // getInvoiceText.
            tLine = "<html style=\"margin:30px\">\n<head>\n<title>\n";
            tLine += "</title>\n";
            tLine += "</head>\n<body>\n";
            tLine += getInvoiceText(tDocHeader, pContact, pAccount);
            tLine += "</body>\n</html>";
           
            if (tLine != string.Empty)
            {
                // The file name is built from day_month_year_hour_minute_second with no zero
                // padding. For example, 9 hours, 5 minutes and 7 seconds end the name in
                // _9_5_7.html, so two documents made in the same second map to the same file.
                string tTempPath = JalvaVel.SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar;
                tTempPath = tTempPath + System.DateTime.Now.Day.ToString() + "_";
                tTempPath = tTempPath + System.DateTime.Now.Month.ToString() + "_";
                tTempPath = tTempPath + System.DateTime.Now.Year.ToString() + "_";
                tTempPath = tTempPath + System.DateTime.Now.Hour.ToString() + "_";
                tTempPath = tTempPath + System.DateTime.Now.Minute.ToString() + "_";
                tTempPath = tTempPath + System.DateTime.Now.Second.ToString();
                tTempPath += ".html";
                // If a file of that name already exists, nothing is written, opened or sent for
                // this document.
                if (!File.Exists(tTempPath))
                {
                    // The Temp folder is created here on demand, before the file is written into
                    // it.
                    if (!Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp"))
                    {
                        Directory.CreateDirectory(JalvaVel.SdlCache.GetReportPath() + "Temp");
                    }

                    // Disposing the writer flushes and closes the file before it is opened or
                    // attached below.
                    using (StreamWriter sw = File.CreateText(tTempPath))
                    {
                        sw.WriteLine(tLine);
                    }

                    // Emailing needs a contact with a non-empty address; otherwise the file is
                    // opened locally just as in the non-email case.
                    if (pIsEmail)
                    {
                        SdlContact tEmailContact = pContact;

                        if (tEmailContact == null || tEmailContact.EmailAddress == null || tEmailContact.EmailAddress == "")
                        {
                            Process.Start("iexplore.exe", "\"" + tTempPath + "\"");
                        }
                        else
                        {
                            // Greets the contact by SdlCache.DisplayName and attaches only the
                            // file just written.
                            var tBody = "Dear " + SdlCache.DisplayName(tEmailContact) + ",\n\nPlease review the attached file(s).";
                            string[] tTo = { tEmailContact.EmailAddress };
                            string[] tAttachments = { tTempPath };

                           SdlMapiEmail tEmail = new SdlMapiEmail();

                            // Passes null for the two middle arguments, so only the To list, body
                            // and attachment are supplied.
                            tEmail.sendClient(tBody, tTo, null, null, tAttachments);
                        }
                    }
                    else
                    {
                       
                        // Opens the written file by launching an external process with the quoted
                        // path, so paths with spaces stay one argument.
                        Process.Start("iexplore.exe", "\"" + tTempPath + "\"");
                    }
                }//if
            }//if
        }//

        /// <summary>
        /// Returns the body markup in a fixed order: venue block, title with reference and date,
        /// the client and stay block (skipped for casual types), the line items, totals, a
        /// type-specific message, and optional banking and cancellation sections. contact and
        /// account may be null; placeholders are loaded in their place for the client block.
        /// </summary>
        private string getInvoiceText(string docName, SdlContact contact, SdlAccount account)
        {
            // tIsFirst makes the blank spacer row appear only once, before the first payment row,
            // and only when tHasData shows that charge rows were printed.
            bool tIsFirst = true;
            bool tHasData = false;
            string tInv = string.Empty;
            string tDetail = string.Empty;
            string tGuestName = string.Empty; ;
            string tReservationID = string.Empty;
            string tRateName = string.Empty;
            // Carries the package-summary state across charge rows, so that later rows can skip
            // the package details once the first has shown them.
            bool tDoneRateSummary = false;

            // Running totals over both the charge and the payment passes, printed in the Total Due
            // row.
            decimal tTaxDue;
            tTaxDue = 0;

            decimal tDebtorDue;
            tDebtorDue = 0;


            //
            //  Save the Logo to disk
            //
            if (mActiveVenue.LogoImageID > 0)
            {
                // The logo is saved only if the Temp folder already exists. The IMG tag further
                // down is added whenever the venue has a logo ID and points at this Logo.bmp file.
                if (Directory.Exists(JalvaVel.SdlCache.GetReportPath() + "Temp"))
                {
                    SdlImage aImage = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                    aImage.Image.Save(JalvaVel.SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + "Logo.bmp", ImageFormat.Bmp);
                }
            }


            //- Venue Info --------------------------------------------------------------------
            tDetail = mActiveVenue.AddressWorkAddress;
            // Flattens a multi-line address into one line. "Line A\r\nLine B" first becomes "Line
            // A\r, Line B" and then "Line A, Line B" once carriage returns are removed.
            tDetail = tDetail.Replace("\n", ", ").Trim();
            tDetail = tDetail.Replace("\r", "").Trim();

            // Venue block of six rows. The left column holds name, registration, tax, phone, fax
            // and email; the right column holds the address parts and web site.
            tInv += "<table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            tInv += "<td width=30%><b><big><big>" + mActiveVenue.Name + "</big></big></b></td>";
            // The middle logo cell spans all six rows, so each later row emits only two cells.
            tInv += "<td width=40% rowspan=6>";
            if (mActiveVenue.LogoImageID > 0)
            {
                // The image source is the local file path of the saved logo, drawn at a fixed 265
                // by 130 size.
                tInv += "<IMG SRC=\"" + JalvaVel.SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + "Logo.bmp" + "\" WIDTH=265 HEIGHT=130 ALT=\"Logo\">";
            }
            tInv += "</td>";
            tInv += "<td width=30%, valign=\"bottom\", align=\"right\"><small>" + tDetail + "</small></td>";
            tInv += "</tr>";

            tInv += "<tr>";
            tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";

            tInv += "<tr>";
            tInv += "<td width=30%><small>Reg :</small></td>";
            tInv += "<td width=70%><small>" + mActiveVenue.CompanyRegNumber + "</small></td>";
            tInv += "</tr>";
            tInv += "</table></td>";

            tInv += "<td align=right><small>" + mActiveVenue.AddressWorkCity + "</small></td>";
            tInv += "</tr>";

            tInv += "<tr>";
            tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            // The tax label comes from SdlCache.GetDefaultTaxName, the same label used for the tax
            // column heading.
            tInv += "<td width=30%><small>" + JalvaVel.SdlCache.GetDefaultTaxName() + " :</small></small></td>";
            tInv += "<td width=70%><small>" + mActiveVenue.VATRegNo + "</small></td>";
            tInv += "</tr>";
            tInv += "</table></td>";

            // The country name is looked up from the venue's country ID through
            // SdlCache.CountryGet.
            tInv += "<td align=\"right\"><small>" + mActiveVenue.AddressWorkProv + ", " + SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name + "</small></td>";
            tInv += "</tr>";

            tInv += "<tr>";
            tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            tInv += "<td width=30%><small>Tel :</small></td>";
            tInv += "<td width=70%><small>" + mActiveVenue.TelBusiness + "</small></td>";
            tInv += "</tr>";
            tInv += "</table></td>";

            tInv += "<td align=\"right\"><small>" + mActiveVenue.AddressWorkCode + "</small></td>";
            tInv += "</tr>";

            tInv += "<tr>";
            tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            tInv += "<td width=30%><small>Fax :</small></td>";
            tInv += "<td width=70%><small>" + mActiveVenue.TelFax + "</small></td>";
            tInv += "</tr>";
            tInv += "</table></td>";
            tInv += "<td align=\"right\"><small>&nbsp</small></td>";
            tInv += "</tr>";

            tInv += "<tr>";
            tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            tInv += "<td width=30%><small>Email :</small></td>";
            tInv += "<td width=70%><small>" + mActiveVenue.EmailManager + "</small></td>";
            tInv += "</tr>";
            tInv += "</table></td>";
            tInv += "<td align=\"right\"><small>" + mActiveVenue.WebSite + "</small></td>";
            tInv += "</tr>";
            tInv += "</table>";
            tInv += "<hr>";

            //- Document -------------------------------------------------------------
            tInv += "<b><center><big><big>" + docName + "</big></big></center></b>";


            // Casual documents show a fixed cash-sale reference because their reservation is not a
            // real booking.
            if (mHTMLDocType == HTMLDocType.CasualProforma || mHTMLDocType == HTMLDocType.CasualInvoice)
                tInv += "<center>Reference : Cash Sale</center>";
            else
                tInv += "<center>Reference No. " + mRes.ReservationID.ToString() + "</center>";

            // Only the invoice types print the invoice number, even though mInvoiceID is also used
            // below for the date.
            if (mHTMLDocType == HTMLDocType.Invoice || mHTMLDocType == HTMLDocType.CasualInvoice)
                tInv += "<center>Invoice No. " + mInvoiceID.ToString() + "</center>";


            // LoadInvoice supplies an object and LoadInvoice1 fills it by reference for
            // mInvoiceID. Its issue date then replaces the current date used when there is no
            // invoice.
            if (mInvoiceID > 0)
            {
                BrameviaInvoice tInvoice = SdlDB.DBServer.LoadInvoice();
                SdlDB.DBServer.LoadInvoice1(ref tInvoice, mInvoiceID);
                tInv += "<br>" + tInvoice.IssueDate.ToString("dddd dd MMMM yyyy") + "<br><br>";
            }
            else
                tInv += "<br>" + System.DateTime.Now.ToString("dddd dd MMMM yyyy") + "<br><br>";

            //- Client Details --------------------------------------
            if (mHTMLDocType != HTMLDocType.CasualProforma && mHTMLDocType != HTMLDocType.CasualInvoice)
            {
                tDetail = string.Empty;

                // Placeholder records loaded with -1 let the fields below be read without null
                // checks.
                if (contact == null) contact = SdlDB.DBServer.LoadContact(-1);
                if (account == null) account = SdlDB.DBServer.LoadAccount(-1);

                // A contact without a real ID borrows the account's cell, work, fax and email
                // values. The Tel, Fax, Cell and Email cells below then show the account's
                // details.
                if (contact.ContactID <= 0)
                {
                    contact.TelNumberCell = account.cellNo;
                    contact.TelNumberWork = account.telNo;
                    contact.FaxNumberWork = account.faxNo;
                    contact.EmailAddress = account.emailAddress;
                }//if

                // The postal address comes from the account when it has a positive ID, otherwise
                // from the contact. City, province and code below follow the same choice.
                if (account.accountID > 0)
                {
                    //--Show Account Details
                    tDetail = account.AddressPostalAddress;
                }
                else
                {
                    tDetail = contact.AddressPostalAddress;
                }

                // Same newline flattening as the venue address, applied before encoding.
                tDetail = tDetail.Replace("\n", ", ").Trim();
                tDetail = tDetail.Replace("\r", "").Trim();

                tInv += "<table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Attention :</small></td>";
                // The Attention line shows the title and surname looked up by the database server
                // for the chosen contact's ID.
                tInv += "<td width=70%><small>" + htmlText(SdlDB.DBServer.GetContactTitleSurname(contact.ContactID)) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td width=45%></td>";

                tInv += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                // The tax number cell is filled only for a real account; otherwise two empty cells
                // keep the table's shape.
                if (account.accountID > 0)
                {
                    tInv += "<td width=30%><small>Tax No. :</small></td>";
                    tInv += "<td width=70%><small>" + htmlText(account.VATRegNumber) + "</small></td>";
                }
                else
                {
                    tInv += "<td width=30%></td>";
                    tInv += "<td width=70%></td>";
                }
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%></td>";
                tInv += "<td width=70%><small>" + (account.name == "" ? "" : htmlText(account.name)) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Voucher :</small></td>";
                // The voucher comes from the reservation even when an account is shown.
                tInv += "<td width=70%><small>" + htmlText(mRes.Voucher) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                // Named guests appear only on account documents, using the reservation's own
                // contact rather than the addressed one.
                if (account.accountID > 0)
                {
                    tInv += "<td width=30%><small>Guest :</small></td>";
                    tInv += "<td width=70%><small>" + htmlText(SdlDB.DBServer.GetContactTitleSurname(mRes.ContactID)) + "</small></td>";
                }
                else
                {
                    tInv += "<td width=30%></td>";
                    tInv += "<td width=70%></td>";
                }
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";
                tInv += "<td></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Address :</small></td>";
                tInv += "<td width=70%><small>" + htmlText(tDetail) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Tel :</small></td>";
                tInv += "<td width=70%><small>" + htmlText(contact.TelNumberWork) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%></td>";

                // When the flattened address is empty, the city, province and postal code rows are
                // left blank. Otherwise they come from the same source, account or contact, as the
                // address.
                if (tDetail == "" && tDetail == "")
                    tInv += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    if (account.accountID > 0)
                        tInv += "<td width=70%><small>" + htmlText(account.AddressPostalCity) + "</small></td>";
                    else
                        tInv += "<td width=70%><small>" + htmlText(contact.AddressPostalCity) + "</small></td>";
                }

                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Fax :</small></td>";
                tInv += "<td width=70%><small>" + htmlText(contact.FaxNumberWork) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%></td>";

                if (tDetail == "" && tDetail == "")
                    tInv += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    if (account.accountID > 0)
                        tInv += "<td width=70%><small>" + htmlText(account.AddressPostalProv) + ", " + htmlText(account.AddressPostalCntry) + "</small></td>";
                    else
                        tInv += "<td width=70%><small>" + htmlText(contact.AddressPostalProv) + ", " + htmlText(contact.AddressPostalCntry) + "</small></td>";
                }

                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Cell :</small></td>";
                tInv += "<td width=70%><small>" + htmlText(contact.TelNumberCell) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%></td>";

                if (tDetail == "" && tDetail == "")
                    tInv += "<td width=70%><small>&nbsp</small></td>";
                else
                {
                    if (account.accountID > 0)
                        tInv += "<td width=70%><small>" + htmlText(account.AddressPostalCode) + "</small></td>";
                    else
                        tInv += "<td width=70%><small>" + htmlText(contact.AddressPostalCode) + "</small></td>";
                }

                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "<td></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=30%><small>Email :</small></td>";

                tInv += "<td width=70%><small>" + htmlText(contact.EmailAddress) + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";

                tInv += "</tr>";
                tInv += "</table><br>";

                // A positive group folio marks a group booking; it adds the group name here and a
                // per-row guest column in the item table.
                if (mRes.GroupReservationFolio > 0)
                    tInv += "Group Name : " + htmlText(mRes.GroupName) + "<br>";

                if (mHTMLDocType == HTMLDocType.Deposit)
                {
                    // Only deposit documents show the reservation status description.
                    tInv += "Status : " + SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description + "<br>";
                }

                //- Extra details ---------------------------------------
                tInv += "<br><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=50%><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=40%><small>Arrival Date :</small></td>";

                // When the database server returns a group list, the stay runs from the earliest
                // arrival to the latest departure across it. A null list falls back to mRes's own
                // dates.
                var tGroupReservations = SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
                var tArrivalDate = tGroupReservations == null ? mRes.DateArrival : tGroupReservations.OrderBy(a=>a.DateArrival).First().DateArrival;
                var tDepartureDate =
                    tGroupReservations == null ? mRes.DateDeparture : tGroupReservations.OrderByDescending(a => a.DateDeparture).First().DateDeparture;
                tInv += "<td width=60%><small>" + tArrivalDate.ToString("dddd dd MMMM yyyy") + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";

                tInv += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=70%><small>No of Nights :</small></td>";
                // Nights is the whole-day difference between departure and arrival; a departure
                // three days after arrival prints 3.
                tInv += "<td width=30%><small>" + (tDepartureDate - tArrivalDate).Days.ToString() + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";

                tInv += "<td width=25%><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=70%><small>No of Adults :</small></td>";
                // Adults are summed over mReses when given. For example, rooms with 2 and 1 adults
                // print 3; otherwise mRes.Adults is printed.
                if (mReses != null)
                {
                    var tNoAdults = 0;
                    foreach (var tRes in mReses)
                        tNoAdults += tRes.Adults;
                    tInv += "<td width=30%><small>" + tNoAdults.ToString() + "</small></td>";
                }
                else
                    tInv += "<td width=30%><small>" + mRes.Adults.ToString() + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=40%><small>Departure Date :</small></td>";

                tInv += "<td width=60%><small>" + tDepartureDate.ToString("dddd dd MMMM yyyy") + "</small></td>";


                tInv += "</tr>";
                tInv += "</table></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=70%><small>No of Rooms :</small></td>";
                // The room count is the number of reservations in mReses, or 1 when only mRes is
                // known.
                if (mReses != null)
                    tInv += "<td width=30%><small>" + mReses.Count.ToString() + "</small></td>";
                else
                    tInv += "<td width=30%><small>1</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";

                tInv += "<td><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=70%><small>No of Children :</small></td>";
                // Children are the sum of the three child counts per reservation. Rooms with
                // (1,0,1) and (0,2,0) print 4.
                if (mReses != null)
                {
                    var tNoChildren = 0;
                    foreach (var tRes in mReses)
                        tNoChildren += tRes.Child1 + tRes.Child2 + tRes.Child3;
                    tInv += "<td width=30%><small>" + tNoChildren.ToString() + "</small></td>";
                }
                else
                    tInv += "<td width=30%><small>" + (mRes.Child1 + mRes.Child2 + mRes.Child3).ToString() + "</small></td>";
                tInv += "</tr>";
                tInv += "</table></td>";


                tInv += "</tr>";
                tInv += "</table>";
            }//if

            //-Tax Info---------------------------------------------
            tInv += "<br><table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<thead>";
            tInv += "<tr>";
            // The header lives in its own table above the rule. Its 10/30/20/10/10/10/10 percent
            // widths must match every body and total row, or the columns will not line up.
            tInv += "<td width=10% valign=middle><b><small>Date</small></b></td>";
            tInv += "<td width=30% valign=middle><b><small>Description</small></b></td>";

            // The third column is headed Guest Details only for non-casual group bookings,
            // matching when the rows fill it.
            if (mHTMLDocType != HTMLDocType.CasualProforma && mHTMLDocType != HTMLDocType.CasualInvoice)
                if (mRes.GroupReservationFolio > 0)
                    tInv += "<td width=20% valign=middle><b><small>Guest Details</small></b></td>";
                else
                    tInv += "<td width=20% valign=middle><b><small>&nbsp</small></b></td>";
            else
                tInv += "<td width=20% valign=middle><b><small>&nbsp</small></b></td>";

            tInv += "<td width=10% valign=\"middle\", align=\"center\"><b><small>Quantity</small></b></td>";
            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>Unit Price</small></b></td>";

            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + JalvaVel.SdlCache.GetDefaultTaxName() + "</small></b></td>";
            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>Amount</small></b></td>";
            tInv += "</tr>";

            tInv += "</thead>";
            tInv += "</table>";
            tInv += "<hr>";
            tInv += "<table border=0, width=100%, align=center, cellspacing=0>";

            // With no transaction list the item table is empty and both totals print as zero.
            if (mTrans != null)
            {
                tHasData = false;
                foreach (var tTran in mTrans)
                {
                    // First pass: only product or levy rows are charges. Rows with neither, and no
                    // payment or expense type, never appear.
                    if (tTran.mProductID > 0 || tTran.mLevyID > 0)
                    {
                        tInv += "<tbody>";
                        tInv += "<tr>";
                        tInv += "<td width =10% valign=top><small>" + tTran.mDateEffectiveShort + "</small></td>";

                        // Plain description unless package details are enabled for this type, the
                        // row has a package ID of zero or more, and summarising is on and not yet
                        // done. With summarising off, every row shows only its description.
                        if (!mayShowPackageDetails() || tTran.mPackageID < 0 || (mActiveVenue.InvoiceSummarisePackages && tDoneRateSummary) || !mActiveVenue.InvoiceSummarisePackages)
                            tInv += "<td width=30% valign=middle><small>" + tTran.mDescription + "</small></td>";
                        else
                        {
                            tRateName = string.Empty;
                            // With summarising by day on, the first package row shows its details
                            // and later rows fall back to the description. With it off, every
                            // qualifying row repeats the details.
                            tDoneRateSummary = mActiveVenue.InvoiceSummarisePackagesByDay;

                            if (SdlCache.RateNames != null)
                            {
                                foreach (var tRateNameInfo in SdlCache.RateNames)
                                {
                                    // Uses the first cached rate name that matches the row's rate,
                                    // is a package and has details; rows without such a match keep
                                    // the plain description.
                                    if (tRateNameInfo.RateNameID == tTran.mRateNameID && tRateNameInfo.IsPackage && !string.IsNullOrEmpty(tRateNameInfo.PackageDetails))
                                    {
                                        tRateName = tRateNameInfo.PackageDetails;
                                        break;
                                    }
                                }
                            }

                            // Package details follow the description in their own paragraph inside
                            // the same cell.
                            if (tRateName.Length > 0)
                                tInv += "<td width=30% valign=middle><small>" + tTran.mDescription + "</small>" +
                                "<p>" + tRateName + "<p/>" +
                                "</td>";
                            else
                                tInv += "<td width=30% valign=middle><small>" + tTran.mDescription + "</small></td>";
                        }


                        // Group bookings show which member reservation the row belongs to; other
                        // documents leave the cell blank.
                        if (mHTMLDocType != HTMLDocType.CasualProforma && mHTMLDocType != HTMLDocType.CasualInvoice)
                            if (mRes.GroupReservationFolio > 0)
                            {
                                // The original reservation ID is preferred when set, so a row
                                // moved onto the group folio still names its source guest.
                                if (tTran.mOriginalReservationID > 0)
                                {
                                    tGuestName = SdlDB.DBServer.GetGuestName(tTran.mOriginalReservationID);
                                    tReservationID = tTran.mOriginalReservationID.ToString();
                                }
                                else
                                {
                                    tGuestName = SdlDB.DBServer.GetGuestName(tTran.mReservationID);
                                    tReservationID = tTran.mReservationID.ToString();
                                }

                                tInv += "<td width=20% valign=top><small>" + tReservationID + " - " + htmlText(tGuestName) + "</small></td>";
                            }
                            else
                                tInv += "<td width=20% valign=top><small>&nbsp</small></td>";
                        else
                            tInv += "<td width=20% valign=top><small>&nbsp</small></td>";

                        tInv += "<td width=10% valign=\"top\", align=\"center\"><small>" + tTran.mQuantity.ToString("") + "</small></td>";
                        // Money columns use a custom format with spaces between digit groups and
                        // two decimals, prefixed by the venue currency symbol from SdlCache.
                        tInv += "<td width=10% valign=\"top\", align=\"right\"><small>" + tTran.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";

                        tInv += "<td width=10% valign=\"top\", align=\"right\"><small>" + tTran.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        tInv += "<td width=10% valign=\"top\", align=\"right\"><small>" + tTran.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        tInv += "</tr>";
                        tInv += "</tbody>";

                        // Both totals add the row's tax and amount as stored in the layout.
                        tTaxDue += tTran.mTax;
                        tDebtorDue += tTran.mAmount;
                        tHasData = true;
                    }//if
                }//foreach


                //- Payments -------------------------------------------------------------------
                foreach (var tTran in mTrans)
                {
                    // Second pass: payment or expense rows are listed after all charges. Their
                    // stored amounts are added into the same totals, so the Total Due reflects
                    // them only through the sign they carry.
                    if (tTran.mPaymentTypeID > 0 || tTran.mExpenseTypeID > 0)
                    {
                        // The spacer row separates payments from charges; with no charge rows it
                        // is skipped so the table does not start blank.
                        if (tHasData)
                        {
                            if (tIsFirst)
                            {
                                tIsFirst = false;
                                tInv += "<tr>";
                                tInv += "<td width=10% valign=middle><small>&nbsp</small></td>";
                                tInv += "<td width=30% valign=middle><small>&nbsp</small></td>";
                                tInv += "<td width=20% valign=middle><small>&nbsp</small></td>";
                                tInv += "<td width=10% valign=\"middle\", align=\"center\"><small>&nbsp</small></td>";
                                tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>&nbsp</small></td>";
                                tInv += "</tr>";
                            }
                        }
                        tInv += "<tr>";
                        // Payments are dated by their bank date and expenses by their effective
                        // date.
                        if (tTran.mPaymentTypeID > 0)
                            tInv += "<td width=10% valign=middle><small>" + tTran.mBankDateShort + "</small></td>";
                        else
                            tInv += "<td width=10% valign=middle><small>" + tTran.mDateEffectiveShort + "</small></td>";

                        tInv += "<td width=30% valign=middle><small>" + tTran.mDescription + "</small></td>";
                        if (mHTMLDocType != HTMLDocType.CasualProforma && mHTMLDocType != HTMLDocType.CasualInvoice)
                            if (mRes.GroupReservationFolio > 0)
                            {
                                if (tTran.mOriginalReservationID > 0)
                                {
                                    tGuestName = SdlDB.DBServer.GetGuestName(tTran.mOriginalReservationID);
                                    tReservationID = tTran.mOriginalReservationID.ToString();
                                }
                                else
                                {
                                    tGuestName = SdlDB.DBServer.GetGuestName(tTran.mReservationID);
                                    tReservationID = tTran.mReservationID.ToString();
                                }


                                tInv += "<td width=20% valign=middle><small>" + tReservationID + " - " + htmlText(tGuestName) + "</small></td>";
                            }
                            else
                                tInv += "<td width=20% valign=middle><small>&nbsp</small></td>";

                        else
                            tInv += "<td width=20% valign=middle><small>&nbsp</small></td>";
                        tInv += "<td width=10% valign=\"middle\", align=\"center\"><small>" + tTran.mQuantity.ToString("") + "</small></td>";
                        tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>" + tTran.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";

                        tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>" + tTran.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        tInv += "<td width=10% valign=\"middle\", align=\"right\"><small>" + tTran.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></td>";
                        tInv += "</tr>";


                        // Payment and expense tax and amounts are added to the totals just as the
                        // charges were.
                        tTaxDue += tTran.mTax;
                        tDebtorDue += tTran.mAmount;
                    }//if
                }//foreach
            }//if

            // The totals row uses its own table with the same column widths, so the tax and amount
            // totals sit under their columns.
            tInv += "</table>";
            tInv += "<hr>";
            tInv += "<table border=0, width=100%, align=center, cellspacing=0>";
            tInv += "<tr>";
            tInv += "<td width=10% valign=middle><b><small>Total Due</small></b></td>";
            tInv += "<td width=30% valign=middle>&nbsp</td>";
            tInv += "<td width=20% valign=middle>&nbsp</td>";
            tInv += "<td width=10% valign=\"middle\", align=\"center\"><small>&nbsp</small></td>";
            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>&nbsp</small></b></td>";
            // Tax and amount totals use the same currency format as the item rows.
            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + tTaxDue.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b></td>";
            tInv += "<td width=10% valign=\"middle\", align=\"right\"><b><small>" + tDebtorDue.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b></td>";
            tInv += "</tr>";
            tInv += "</table>";


            //- Footer -------------------------------------------------------------------------
            if (mHTMLDocType == HTMLDocType.Invoice || mHTMLDocType == HTMLDocType.CasualInvoice)
            {
                // Each type adds at most one venue message, with newlines turned into line breaks.
                // Casual types share the invoice and pro forma texts.
                if (mActiveVenue.InvoiceMessage != null)
                    tInv += "<br><br><small>" + mActiveVenue.InvoiceMessage.Replace("\n", "<br>") + "</small>";
            }

            if (mHTMLDocType == HTMLDocType.ProForma || mHTMLDocType == HTMLDocType.CasualProforma)
            {
                if (mActiveVenue.ProFormaMessage != null)
                    tInv += "<br><br><small>" + mActiveVenue.ProFormaMessage.Replace("\n", "<br>") + "</small>";
            }
            // Deposit documents fill the placeholders in the deposit message before adding it.
            if (mHTMLDocType != HTMLDocType.CasualProforma && mHTMLDocType != HTMLDocType.CasualInvoice)
            {
                if (mHTMLDocType == HTMLDocType.Deposit)
                {
                    if (mActiveVenue.DepositMessage != null)
                    {
                        decimal tAmount = mRes.DepositAmount;
                        DateTime tDate = mRes.DepositDate;
                        string tMsg = mActiveVenue.DepositMessage;
                        // #amount# becomes the deposit amount with the venue currency symbol and a
                        // space, for example 500 prints as the symbol followed by " 500.00".
                        tMsg = tMsg.Replace("#amount#", tAmount.ToString(mActiveVenue.CurrencySymbol + " 0.00"));

                        // A deposit date on or after departure is replaced by the arrival date
                        // before #date# is filled in.
                        if (mRes.DepositDate >= mRes.DateDeparture) tDate = mRes.DateArrival;
                        tMsg = tMsg.Replace("#date#", tDate.ToString("dddd dd MMMM yyyy"));
                        tInv += "<br><br><small>" + tMsg.Replace("\n", "<br>") + "</small>";
                    }
                }
            }

            // Waitlist and quotation messages are added without placeholder substitution.
            if (mHTMLDocType == HTMLDocType.Waitlist)
            {
                if (mActiveVenue.WaitlistMessage != null)
                {
                    tInv += "<br><br><small>" + mActiveVenue.WaitlistMessage.Replace("\n", "<br>") + "</small>";
                }

            }
            if (mHTMLDocType == HTMLDocType.Quotation)
            {
                if (mActiveVenue.QuotationMessage != null)
                {
                    tInv += "<br><br><small>" + mActiveVenue.QuotationMessage.Replace("\n", "<br>") + "</small>";
                }

            }

            //- Bank Details ------------------------------------------------------------------
            if (mayShowBankingDetails())
            {
                // Banking details come from the active venue and appear only when the venue flag
                // for this document type allows them.
                tInv += "<br><br><table border=0, width=100%, align=center, cellspacing=0>";
                tInv += "<tr>";
                tInv += "<td width=20%><b>Banking Details</b></td>";
                tInv += "<td width=70%></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Account Holder :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankAccountHolder + "</small></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Bank Name :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankName + "</small></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Branch :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankBranchName + "</small></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Branch Code :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankBranchCode + "</small></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Account Number :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankAccountNumber + "</small></td>";
                tInv += "</tr>";

                tInv += "<tr>";
                tInv += "<td><small>Swift Code :</small></td>";
                tInv += "<td><small>" + mActiveVenue.BankSwiftCode + "</small></td>";
                tInv += "</tr>";

                tInv += "</table>";
            }

            //- Cancellation Policy -------------------------------------------------------
            if (mayShowCancellationPolicy())
            {
                // The conference application prints its own cancellation policy text; others use
                // the general one. A null text adds nothing.
                if (SdlDB.CurrentApp == Apps.Conference)
                {
                    if (mActiveVenue.CancellationPolicyConference != null)
                    {
                        tInv += "<br><b>Cancellation Policy</b><br><small>" + mActiveVenue.CancellationPolicyConference.Replace("\n", "<br>") + "</small>";
                    }
                }
                else
                {
                    if (mActiveVenue.CancellationPolicy != null)
                    {
                        tInv += "<br><b>Cancellation Policy</b><br><small>" + mActiveVenue.CancellationPolicy.Replace("\n", "<br>") + "</small>";
                    }
                }//if

            }

            // The caller wraps this markup in the body element of the page.
            return tInv;
        }//

        /// <summary>
        /// True when the venue enables banking details for the current type. CasualProforma passes
        /// if either the pro forma or the casual pro forma flag is set; types with no clause give
        /// false.
        /// </summary>
        private bool mayShowBankingDetails()
        {
            if (mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositBanking
               || (mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaBanking)
               || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaBanking)
               || (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking)
               || (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking)
               || (mHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceBanking)
               || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaBanking)
               || (mHTMLDocType == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaBanking)
               || (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceBanking)
               || ((mHTMLDocType == HTMLDocType.Waitlist) && (mActiveVenue.WaitlistBanking))
               )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same per-type mapping as mayShowBankingDetails, using the venue's cancellation-policy
        /// flags; CasualProforma again accepts either of its two flags.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
            if (mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositCancel
              || (mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaCancel)
              || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaCancel)
              || (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel)
              || (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel)
              || (mHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoiceCancel)
              || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaCancel)
              || (mHTMLDocType == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaCancel)
              || (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoiceCancel)
              || ((mHTMLDocType == HTMLDocType.Waitlist) && (mActiveVenue.WaitlistCancel))
              )
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same per-type mapping using the venue's package flags. It is consulted for each charge
        /// row, together with the summarise settings, before package details are looked up.
        /// </summary>
        private bool mayShowPackageDetails()
        {
            if (mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositPackage
              || (mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaPackage)
              || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.ProFormaPackage)
              || (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationPackage)
              || (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoicePackage)
              || (mHTMLDocType == HTMLDocType.CasualInvoice && mActiveVenue.CasualInvoicePackage)
              || (mHTMLDocType == HTMLDocType.CasualProforma && mActiveVenue.CasualProformaPackage)
            || (mHTMLDocType == HTMLDocType.DebtorProForma && mActiveVenue.DebtorProformaPackage)
              || (mHTMLDocType == HTMLDocType.DebtorInvoice && mActiveVenue.DebtorInvoicePackage)
              || ((mHTMLDocType == HTMLDocType.Waitlist) && (mActiveVenue.WaitlistPackage))
              )
                return true;
            else
                return false;

        }

        /// <summary>
        /// HTML-encodes client, voucher, guest and address values before they are concatenated into
        /// the markup.
        /// </summary>
        private static string htmlText(string pValue)
        {
            return WebUtility.HtmlEncode(pValue);
        }

    }
}
