/*
 * Builds an HTML document for a reservation or a stand-alone cash sale. The document can be a
 * deposit request, invoice, pro forma, waitlist notice or quotation. It writes the document to a
 * file named by the current time under the report path's Temp folder, then opens that file in
 * Internet Explorer or emails it as an attachment. The constructor does all of the work: it
 * resolves the reservation and contact, loads the transaction rows, picks the header text and
 * calls getInvoiceText for the body. getInvoiceText reads the fields the constructor has already
 * set, so those assignments must come before the call. The three mayShow helpers use the document
 * type and venue flags to decide whether banking, cancellation and package text appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel;
using JalvaVel.SemperWCF;
using JalvaVel.SemperWCF.Enums;
using System.IO;
using System.Net;

namespace DorraVan {
	/// <summary>
	/// Generates HTML reports.
	/// </summary>
	public class SulHTMLDocumentClass {

		#region Variables/Enumerators

		/// <summary>
		/// When this is positive, the issue date is read from the stored invoice; otherwise today's
		/// date is printed. For invoice types the value is also printed as the invoice number.
		/// </summary>
		int					mInvoiceID;
		/// <summary>
		/// Display rows from the transaction layout. getInvoiceText renders product and levy rows
		/// first, then payment and expense rows, and both passes add into the same totals.
		/// </summary>
		List<BrameviaTransaction.sTransDispInfo> mTrans;
		/// <summary>
		/// The reservation printed on the document. For the two stand-alone types it is whatever
		/// LoadReservation() returns, not the reservation passed in.
		/// </summary>
		BrameviaReservation		mRes;
		/// <summary>
		/// When this is not null, the adult, child and room counts are totalled across every entry;
		/// when it is null, the counts come from mRes alone.
		/// </summary>
		List<BrameviaReservation> mReses;
		HTMLDocType			mHTMLDocType;
		bool				mIsGuest = false;
		/// <summary>
		/// Supplies the headers, messages, address, banking details and show flags for every
		/// section. It is loaded before anything else because the rest of the constructor and
		/// getInvoiceText read it directly.
		/// </summary>
		SdlVenueInfo		mActiveVenue = null;
		#endregion

		#region Constructors

		/// <summary>
		/// The document is produced entirely during construction; no separate render or save call
		/// exists. pDoSort is passed straight to the layout loader.
		/// </summary>
		public SulHTMLDocumentClass(HTMLDocType pHTMLDocType, int pInvoiceID, BrameviaReservation pRes, List<BrameviaReservation> pReses, List<BrameviaTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pDoSort = true) {
			mActiveVenue = SdlDB.DBServer.GetActiveVenue();

			// Stand-alone documents are cash sales with no booking, so the reservation passed in
			// is ignored. A reservation from LoadReservation() is used instead and is what the
			// layout loader receives.
			if (pHTMLDocType != HTMLDocType.ProFormaStandAlone && pHTMLDocType != HTMLDocType.InvoiceStandAlone) {
				mRes = pRes as BrameviaReservation;
			} else {
				mRes = SdlDB.DBServer.LoadReservation();
			}

			// An account with a positive ID overrides the contact passed in. If the account is the
			// reservation's OtherAccID, the booked-by contact is used; if it is the agent, the
			// payment contact; otherwise the account's default contact. For example, account 12
			// with mRes.OtherAccID 12 prints BookedByContactID's details.
			if (pAccount != null && pAccount.accountID > 0) {
				if (pContact == null) {
					pContact = SdlDB.DBServer.LoadContact(-1);
				}

				if (mRes != null) {
					if (mRes.OtherAccID == pAccount.accountID) {
						pContact = SdlDB.DBServer.LoadContact(mRes.BookedByContactID);
					} else if (mRes.AgentID == pAccount.accountID) {
						pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
					} else {
						pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
					}
				} else {
					pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
				}
			}

			mIsGuest = pIsGuest;
			mReses = pReses;
			mInvoiceID = pInvoiceID;
			mHTMLDocType = pHTMLDocType;

			// The conference application and the other application load different layout types.
			// Both expose Transactions as the same row list, so the rest of the code does not
			// depend on which branch ran.
			if (SdlDB.CurrentApp == Enums.ESIIAPP.ESEMPER) {
				ConfTransactionLayout transLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Guest, mRes, pTrans, pHTMLDocType, pDoSort);
				mTrans = transLayout.Transactions;
			} else {
				BrameviaTransactionLayout transLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Guest, mRes, pTrans, pHTMLDocType, pDoSort);
				mTrans = transLayout.Transactions;
			}

			string docName = string.Empty;

			// Chooses the title text from the venue settings. A document type not listed here
			// leaves docName empty, and the title line is then blank.
			switch (mHTMLDocType) {
				case HTMLDocType.Deposit:
					docName = mActiveVenue.DepositHeader;
					break;
				case HTMLDocType.Invoice:
				case HTMLDocType.InvoiceStandAlone:
					docName = mActiveVenue.InvoiceHeader;
					break;
				case HTMLDocType.ProForma:
				case HTMLDocType.ProFormaStandAlone:
					docName = mActiveVenue.ProFormaHeader;
					break;
				case HTMLDocType.Waitlist:
					docName = mActiveVenue.WaitlistHeader;
					break;
				case HTMLDocType.Quotation:
					docName = mActiveVenue.QuotationHeader;
					break;
			}

			// The body is wrapped in a minimal page with a fixed margin and an empty title.
			string html = "<html style=\"margin:30px\">\n";
			html += "<head>\n";
			html += "<title>\n";
			html += "</title>\n";
			html += "</head>\n";
			html += "<body>\n";
			html += getInvoiceText(docName, pContact, pAccount);
			html += "</body>\n";
			html += "</html>";

			if (html != string.Empty) {
                // The file name joins day, month, year, hour, minute and second with underscores
                // and no zero padding, so a minute of 7 appears as 7 rather than 07. Names only
                // change once per second.
                string path = SdlCache.GetReportPath() + @"Temp\";

                path += DateTime.Now.Day + "_";
				path += DateTime.Now.Month + "_";
				path += DateTime.Now.Year + "_";
				path += DateTime.Now.Hour + "_";
				path += DateTime.Now.Minute + "_";
				path += DateTime.Now.Second;
				path += ".html";
				// If a file with this name already exists, which happens when a second document is
				// made within the same second, nothing is written, opened or emailed.
				if (!File.Exists(path)) {
                    // The Temp folder is created only here, after getInvoiceText has run. The logo
                    // save in getInvoiceText checks for this folder and skips when it is absent.
                    if (!Directory.Exists(SdlCache.GetReportPath() + @"Temp")) {
                        Directory.CreateDirectory(SdlCache.GetReportPath() + @"Temp");
                    }
					// CreateText creates the file or replaces its contents, and the using block
					// closes it before the file is opened or attached.
					using (StreamWriter sW = File.CreateText(path)) {
						sW.WriteLine(html);
					}

					// Emailing needs a contact with a non-empty address. Without one the file is
					// opened locally, exactly as in the non-email branch.
					if (pIsEmail) {
						SdlContact	contactInfo	= pContact;

						if (contactInfo == null || contactInfo.EmailAddress == null || contactInfo.EmailAddress == "") {
							System.Diagnostics.Process.Start("iexplore.exe", "\"" + path + "\"");
						} else {
							// The greeting uses the resolved contact's display name, and the HTML
							// file is the only attachment.
							string			body			= "Dear " + SdlCache.DisplayName(contactInfo) + ",\n\nPlease review the attached file(s).";
							string[]		toAddresses	= new string[] { contactInfo.EmailAddress };
							string[]		attachments	= new string[] { path };
							SdlMapiEmail	objEmail		= new SdlMapiEmail();

							if (objEmail.sendClient(body, toAddresses, null, null, attachments) == false) {
								// Do nothing
							}
						}
					} else {
						System.Diagnostics.Process.Start("iexplore.exe", "\"" + path + "\"");
					}
				}
			}
		}

		/// <summary>
		/// Builds the body HTML in a fixed order: venue header, title and reference, recipient and
		/// stay details (reservation documents only), the column header, charge rows, payment rows,
		/// totals, the per-type message, banking details and the cancellation policy. total1
		/// collects tax and total2 collects amounts across both row passes.
		/// </summary>
		string getInvoiceText(string docName, SdlContact contact, SdlAccount account) {
			// firstTran and haveTran together make sure the blank spacer row before payments is
			// printed at most once, and only after at least one charge row.
			bool			firstTran	= true;
			bool			haveTran		= false;
			string		body			= string.Empty;
			string		include1		= string.Empty;
			string		includeName	= string.Empty;
			string		addr			= string.Empty;
			decimal		total1		= 0;
			decimal		total2		= 0;

			// The logo is written as a BMP into Temp on every call, because the IMG tag below
			// points to that local file rather than embedding the image.
			if (mActiveVenue.LogoImageID > 0) {
				if (Directory.Exists(SdlCache.GetReportPath() + "Temp")) {
					SdlImage	logoImage	= SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);

                    logoImage.Image.Save(SdlCache.GetReportPath() + @"Temp\Logo.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
				}
			}

			// Line breaks become commas so the address fits on one cell line. For example, "1 Main
			// St\r\nTown" becomes "1 Main St\r, Town" after the first Replace and "1 Main St,
			// Town" after the second.
			addr = mActiveVenue.AddressWorkAddress;
			addr = addr.Replace("\n", ", ").Trim();
			addr = addr.Replace("\r", "").Trim();

			// The venue block is three columns wide. The venue name and the registration, tax,
			// phone, fax and email rows sit on the left; the logo cell spans all six rows in the
			// middle; the address parts are right-aligned on the right.
			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			body += ("<td width=30%>" + "<b><big><big>" + mActiveVenue.Name + "</big></big></b>" + "</td>");
			body += "<td width=40% rowspan=6>";
			if (mActiveVenue.LogoImageID > 0) {
				body += ("<IMG SRC=\"" + SdlCache.GetReportPath() + @"Temp\Logo.bmp" + "\" WIDTH=265 HEIGHT=130 ALT=\"Logo\">");
			}
			body += "</td>";
			body += ("<td width=30%, valign=\"bottom\", align=\"right\">" + "<small>" + addr + "</small>" + "</td>");
			body += "</tr>";

			body += "<tr>";
			body += "<td>";

			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			body += "<td width=30%>" + "<small>Reg :</small>" + "</td>";
			body += ("<td width=70%>" + "<small>" + mActiveVenue.CompanyRegNumber + "</small>" + "</td>");
			body += "</tr>";
			body += "</table>";

			body += "</td>";
			body += ("<td align=right>" + "<small>" + mActiveVenue.AddressWorkCity + "</small>" + "</td>");
			body += "</tr>";

			body += "<tr>";
			body += "<td>";
			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			// The tax label comes from GetDefaultTaxName rather than a fixed word, so it follows
			// the configured tax.
			body += ("<td width=30%>" + "<small>" + SdlCache.GetDefaultTaxName() + " :</small>" + "</small>" + "</td>");
			body += ("<td width=70%>" + "<small>" + mActiveVenue.VATRegNo + "</small>" + "</td>");
			body += "</tr>";
			body += "</table>";
			body += "</td>";
			// The province and the country name, looked up by the venue's country ID, share one
			// right-hand cell.
			body += ("<td align=\"right\">" + "<small>" + mActiveVenue.AddressWorkProv + ", " + SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name + "</small>" + "</td>");
			body += "</tr>";

			body += "<tr>";
			body += "<td>";
			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			body += "<td width=30%>" + "<small>Tel :</small>" + "</td>";
			body += ("<td width=70%>" + "<small>" + mActiveVenue.TelBusiness + "</small>" + "</td>");
			body += "</tr>";
			body += "</table>";
			body += "</td>";
			body += ("<td align=\"right\">" + "<small>" + mActiveVenue.AddressWorkCode + "</small>" + "</td>");
			body += "</tr>";

			body += "<tr>";
			body += "<td>";
			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			body += "<td width=30%>" + "<small>Fax :</small>" + "</td>";
			body += ("<td width=70%>" + "<small>" + mActiveVenue.TelFax + "</small>" + "</td>");
			body += "</tr>";
			body += "</table>";
			body += "</td>";
			// The fax row has no address part, so its right cell is only a non-breaking space to
			// keep the grid aligned.
			body += ("<td align=\"right\">" + "<small>" + "&nbsp" + "</small>" + "</td>");
			body += "</tr>";

			body += "<tr>";
			body += "<td>";
			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			body += "<td width=30%>" + "<small>Email :</small>" + "</td>";
			body += ("<td width=70%>" + "<small>" + mActiveVenue.EmailManager + "</small>" + "</td>");
			body += "</tr>";
			body += "</table>";
			body += "</td>";
			body += ("<td align=\"right\">" + "<small>" + mActiveVenue.WebSite + "</small>" + "</td>");
			body += "</tr>";

			body += "</table>";

			body += "<hr>";
			body += ("<b><center><big><big>" + docName + "</big></big></center></b>");
			// Stand-alone documents have no reservation number to show, so a fixed cash-sale
			// reference stands in.
			if (mHTMLDocType == HTMLDocType.InvoiceStandAlone || mHTMLDocType == HTMLDocType.ProFormaStandAlone) {
				body += "<center>Reference : Cash Sale</center>";
			} else {
				body += ("<center>Reference No. " + mRes.ReservationID + "</center>");
			}
			// The invoice number line appears only for invoice types and prints mInvoiceID as
			// given.
			if (mHTMLDocType == HTMLDocType.Invoice || mHTMLDocType == HTMLDocType.InvoiceStandAlone) {
				body += ("<center>Invoice No. " + mInvoiceID + "</center>");
			}
			// LoadInvoice() supplies an invoice object that LoadInvoice1 fills by reference for
			// mInvoiceID. The "dddd dd MMMM yyyy" format prints the full weekday, a two-digit day,
			// the full month name and a four-digit year in the current culture.
			if (mInvoiceID > 0) {
				BrameviaInvoice invoice = SdlDB.DBServer.LoadInvoice();
				SdlDB.DBServer.LoadInvoice1(ref invoice, mInvoiceID);
				body += ("<br>" + invoice.IssueDate.ToString("dddd dd MMMM yyyy") + "<br><br>");
			} else {
				body += ("<br>" + DateTime.Now.ToString("dddd dd MMMM yyyy") + "<br><br>");
			}

			// The recipient and stay block exists only for reservation documents; cash sales go
			// straight from the date to the line items.
			if (mHTMLDocType != HTMLDocType.InvoiceStandAlone && mHTMLDocType != HTMLDocType.ProFormaStandAlone) {
				addr = string.Empty;
				// A missing contact or account is replaced with an object loaded for ID -1, so the
				// field reads below have something to read.
				if (contact == null) {
					contact = SdlDB.DBServer.LoadContact(-1);
				}
				if (account == null) {
					account = SdlDB.DBServer.LoadAccount(-1);
				}
				// A contact without a positive ID borrows cell, work phone, fax and email from the
				// account. The right-hand column then shows the account's details.
				if (contact.ContactID <= 0) {
					contact.TelNumberCell = account.cellNo;
					contact.TelNumberWork = account.telNo;
					contact.FaxNumberWork = account.faxNo;
					contact.EmailAddress = account.emailAddress;
				}
				// The postal address comes from the account when it has a positive ID and
				// otherwise from the contact. The city, province and code rows further down use
				// the same choice.
				if (account.accountID > 0) {
					addr = account.AddressPostalAddress;
				} else {
					addr = contact.AddressPostalAddress;
				}
				addr = addr.Replace("\n", ", ").Trim();
				addr = addr.Replace("\r", "").Trim();

				// Recipient layout uses columns of 30%, 45% and 25%. The left column holds names
				// and address lines, the middle column is a spacer and the right column holds tax
				// number, voucher and contact numbers.
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Attention :</small>" + "</td>";
				// Attention always names the resolved contact, looked up by ContactID, whichever
				// source the address came from.
				body += "<td width=70%>" + "<small>" + htmlText(SdlDB.DBServer.GetContactTitleSurname(contact.ContactID)) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td width=45%></td>";
				body += "<td width=25%>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				// A tax number is printed only for accounts; for a private contact the row keeps
				// two empty cells so the table shape stays the same.
				if (account.accountID > 0) {
					body += "<td width=30%>" + "<small>Tax No. :</small>" + "</td>";
					body += "<td width=70%>" + "<small>" + htmlText(account.VATRegNumber) + "</small>" + "</td>";
				} else {
					body += ("<td width=30%>" + "</td>");
					body += ("<td width=70%>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += ("<td width=30%>" + "</td>");
				// The account name, HTML-encoded, goes into the second cell, and an empty name
				// prints nothing in its place.
				body += ("<td width=70%>" + "<small>" + ((account.name == "") ? "" : htmlText(account.name)) + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Voucher :</small>" + "</td>";
				// The voucher comes from the reservation, not from the account or the contact.
				body += "<td width=70%>" + "<small>" + htmlText(mRes.Voucher) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				// For an account, the Attention line shows the account's contact, so this row adds
				// the reservation's own guest by the reservation's ContactID.
				if (account.accountID > 0) {
					body += "<td width=30%>" + "<small>Guest :</small>" + "</td>";
					body += "<td width=70%>" + "<small>" + htmlText(SdlDB.DBServer.GetContactTitleSurname(mRes.ContactID)) + "</small>" + "</td>";
				}
				else {
					body += ("<td width=30%>" + "</td>");
					body += ("<td width=70%>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td></td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Address :</small>" + "</td>";
				body += ("<td width=70%>" + "<small>" + htmlText(addr) + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Tel :</small>" + "</td>";
				body += "<td width=70%>" + "<small>" + htmlText(contact.TelNumberWork) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += ("<td width=30%>" + "</td>");
				// When the flattened address is empty, the city line is a blank cell; otherwise
				// the city comes from the same source as addr.
				if (addr == "" && addr == "") {
					body += ("<td width=70%>" + "<small>" + "&nbsp" + "</small>" + "</td>");
				} else {
					if (account.accountID > 0)
						body += ("<td width=70%>" + "<small>" + htmlText(account.AddressPostalCity) + "</small>" + "</td>");
					else
						body += ("<td width=70%>" + "<small>" + htmlText(contact.AddressPostalCity) + "</small>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Fax :</small>" + "</td>";
				body += "<td width=70%>" + "<small>" + htmlText(contact.FaxNumberWork) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += ("<td width=30%>" + "</td>");
				// The province and country are joined with ", " even if one of them is empty; a
				// blank address prints a spacer instead.
				if (addr == "" && addr == "") {
					body += ("<td width=70%>" + "<small>" + "&nbsp" + "</small>" + "</td>");
				} else {
					if (account.accountID > 0)
						body += ("<td width=70%>" + "<small>" + htmlText(account.AddressPostalProv) + ", " + htmlText(account.AddressPostalCntry) + "</small>" + "</td>");
					else
						body += ("<td width=70%>" + "<small>" + htmlText(contact.AddressPostalProv) + ", " + htmlText(contact.AddressPostalCntry) + "</small>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Cell :</small>" + "</td>";
				body += "<td width=70%>" + "<small>" + htmlText(contact.TelNumberCell) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += ("<td width=30%>" + "</td>");
				// The postal code line follows the same empty-address rule as the city and
				// province lines above it.
				if (addr == "" && addr == "") {
					body += ("<td width=70%>" + "<small>" + "&nbsp" + "</small>" + "</td>");
				} else {
					if (account.accountID > 0)
						body += ("<td width=70%>" + "<small>" + htmlText(account.AddressPostalCode) + "</small>" + "</td>");
					else
						body += ("<td width=70%>" + "<small>" + htmlText(contact.AddressPostalCode) + "</small>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td></td>";
				body += "<td>";

				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=30%>" + "<small>Email :</small>" + "</td>";
				body += "<td width=70%>" + "<small>" + htmlText(contact.EmailAddress) + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "</table><br>";

				// The group name is shown only when the reservation belongs to a group folio.
				if (mRes.GroupReservationFolio > 0)
					body += ("Group Name : " + htmlText(mRes.GroupName) + "<br>");

				// Only deposit documents show the reservation status description.
				if (mHTMLDocType == HTMLDocType.Deposit) {
					body += ("Status : " + SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description + "<br>");
				}

				body += "<br><table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=50%>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=40%>" + "<small>Arrival Date :</small>" + "</td>";
				// For a group, the stay runs from the earliest arrival to the latest departure
				// across its reservations. A null list falls back to mRes. For example, arrivals
				// on the 3rd and 5th with departures on the 7th and 9th give arrival on the 3rd,
				// departure on the 9th and 6 nights.
				List<BrameviaReservation>	resList	= SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
				DateTime					arriveDate	= (resList == null ? mRes.DateArrival : (from a in resList orderby a.DateArrival select a).First().DateArrival);
				DateTime					depDate		= (resList == null ? mRes.DateDeparture : (from a in resList orderby a.DateDeparture descending select a).First().DateDeparture);
				body += ("<td width=60%>" + "<small>" + arriveDate.ToString("dddd dd MMMM yyyy") + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td width=25%>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=70%>" + "<small>No of Nights :</small>" + "</td>";
				// Nights is the whole-day part of the span between the two dates, so time-of-day
				// differences under a day are dropped.
				body += ("<td width=30%>" + "<small>" + (depDate - arriveDate).Days + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td width=25%>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=70%>" + "<small>No of Adults :</small>" + "</td>";
				// Adults are totalled across mReses when it is provided; otherwise the single
				// reservation's count is printed.
				if (mReses != null) {
					int iCount = 0;
					foreach (BrameviaReservation res in mReses) {
						iCount += res.Adults;
					}
					body += ("<td width=30%>" + "<small>" + iCount + "</small>" + "</td>");
				}
				else {
					body += ("<td width=30%>" + "<small>" + mRes.Adults + "</small>" + "</td>");
				}

				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "<tr>";
				body += "<td>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=40%>" + "<small>Departure Date :</small>" + "</td>";
				body += "<td width=60%>" + "<small>" + depDate.ToString("dddd dd MMMM yyyy") + "</small>" + "</td>";
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=70%>" + "<small>No of Rooms :</small>" + "</td>";
				// The room count is the number of reservations in mReses, or 1 when only mRes is
				// printed.
				if (mReses != null)
					body += ("<td width=30%>" + "<small>" + mReses.Count + "</small>" + "</td>");
				else
					body += ("<td width=30%>" + "<small>" + 1 + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "<td>";
				body += "<table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=70%>" + "<small>No of Children :</small>" + "</td>";
				// Children are the sum of the three child counts for each reservation, added
				// across mReses when present.
				if (mReses != null) {
					int iCount = 0;
					foreach (BrameviaReservation res in mReses) {
						iCount += res.Child1 + res.Child2 + res.Child3;
					}
					body += ("<td width=30%>" + "<small>" + iCount + "</small>" + "</td>");
				}
				else {
					body += ("<td width=30%>" + "<small>" + (mRes.Child1 + mRes.Child2 + mRes.Child3) + "</small>" + "</td>");
				}
				body += "</tr>";
				body += "</table>";

				body += "</td>";
				body += "</tr>";

				body += "</table>";
			}


			// The column header is its own table. Its widths of 10, 30, 20, 10, 10, 10 and 10
			// percent match every row table below, which is what keeps the separate tables lined
			// up as columns.
			body += "<br><table border=0, width=100%, align=center, cellspacing=0>";
			body += "<thead>";
			body += "<tr>";
			body += "<td width=10% valign=middle>" + "<b><small>Date</small></b>" + "</td>";
			body += "<td width=30% valign=middle>" + "<b><small>Description</small></b>" + "</td>";
			if (mHTMLDocType != HTMLDocType.InvoiceStandAlone && mHTMLDocType != HTMLDocType.ProFormaStandAlone) {
				if (mRes.GroupReservationFolio > 0) {
					// The third column is titled only for group reservations, because only those
					// rows fill it with guest details.
					body += "<td width=20% valign=middle>" + "<b><small>Guest Details</small></b>" + "</td>";
				} else {
					body += "<td width=20% valign=middle>" + "<b><small>&nbsp</small></b>" + "</td>";
				}
			} else {
				body += "<td width=20% valign=middle>" + "<b><small>&nbsp</small></b>" + "</td>";
			}
			body += "<td width=10% valign=\"middle\", align=\"center\">" + "<b><small>Quantity</small></b>" + "</td>";
            body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + "Unit Price" + "</small></b>" + "</td>";
            body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + SdlCache.GetDefaultTaxName() + "</small></b>" + "</td>";
			body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + "Amount" + "</small></b>" + "</td>";
			body += "</tr>";
			body += "</thead>";
			body += "</table>";

			body += "<hr>";

			body += "<table border=0, width=100%, align=center, cellspacing=0>";



			// The first pass prints charges, meaning rows with a product or levy. Payment and
			// expense rows wait for the second pass, so they always follow every charge.
			if (mTrans != null) {
				// isPackInc records whether a package row has already had its details considered.
				// It is set in the detail branch from InvoiceSummarisePackagesByDay.
				bool isPackInc = false;
				foreach (BrameviaTransaction.sTransDispInfo tran in mTrans) {
					if (tran.mProductID > 0 || tran.mLevyID > 0) {
						body += "<tbody>";
						body += "<tr>";
						body += "<td width =10% valign=top>" + "<small>" + tran.mDateEffectiveShort + "</small>" + "</td>";
						// Details are attempted only when InvoiceSummarisePackages is on,
						// mayShowPackageDetails() is true, mPackageID is 0 or more, and isPackInc
						// is false. With summarising by day, the first such row takes the detail
						// branch and sets isPackInc, so later rows print only their description.
						// Without it, isPackInc is reset to false, so every qualifying row takes
						// the detail branch.
						if (!(mayShowPackageDetails() && tran.mPackageID >= 0 && !(mActiveVenue.InvoiceSummarisePackages & isPackInc)) || !mActiveVenue.InvoiceSummarisePackages) {
							body += "<td width=30% valign=middle>" + "<small>" + htmlText(tran.mDescription) + "</small>" + "</td>";
						} else {
							string packageDetails = "";
							isPackInc = mActiveVenue.InvoiceSummarisePackagesByDay;


							// Searches the cached rate names for this row's rate. The first one
							// that is a package with non-empty details wins.
							if (SdlCache.RateNames != null) {
								// Get the package details for the rate name of this transaction.
								foreach (BrameviaRateName brameviaRateName in SdlCache.RateNames) {
									if (brameviaRateName.RateNameID == tran.mRateNameID) {
										// The single & evaluates IsPackage and the null check
										// together before the && length test. That length test
										// runs only when both of them are true, so a null
										// PackageDetails never reaches Length.
										if (brameviaRateName.IsPackage & brameviaRateName.PackageDetails != null && brameviaRateName.PackageDetails.Length > 0) {
											packageDetails = brameviaRateName.PackageDetails;
											break;
										}
									}
								}
							}
							if (packageDetails.Length > 0) {
                                // The package details are placed under the description in their
                                // own paragraph without going through htmlText, so any markup in
                                // them is rendered.
                                body += "<td width=30% valign=middle>" + "<small>" + htmlText(tran.mDescription) + "</small>" + "<p>" + packageDetails + "<p/>" + "</td>";
							} else {
								body += "<td width=30% valign=middle>" + "<small>" + htmlText(tran.mDescription) + "</small>" + "</td>";
							}
						}

						// For group reservations the guest column shows "reservation ID - guest
						// name". It uses mOriginalReservationID when that is positive and
						// mReservationID otherwise.
						if (mHTMLDocType != HTMLDocType.InvoiceStandAlone && mHTMLDocType != HTMLDocType.ProFormaStandAlone) {
							if (mRes.GroupReservationFolio > 0) {
								if (tran.mOriginalReservationID > 0) {
									includeName		= SdlDB.DBServer.GetGuestName(tran.mOriginalReservationID);
									include1			= tran.mOriginalReservationID.ToString();
								} else {
									includeName		= SdlDB.DBServer.GetGuestName(tran.mReservationID);
									include1			= tran.mReservationID.ToString();
								}

								body += "<td width=20% valign=top>" + "<small>" + include1 + " - " + htmlText(includeName) + "</small>" + "</td>";
							} else {
								body += "<td width=20% valign=top>" + "<small>" + "&nbsp" + "</small>" + "</td>";
							}
						} else {
							body += "<td width=20% valign=top>" + "<small>" + "&nbsp" + "</small>" + "</td>";
						}
						// An empty format string gives the quantity's default string form.
						body += "<td width=10% valign=\"top\", align=\"center\">" + "<small>" + tran.mQuantity.ToString("") + "</small>" + "</td>";
						// Money uses a custom format prefixed with the venue currency symbol; the
						// spaces in the pattern are literal separators between digit groups.
						body += "<td width=10% valign=\"top\", align=\"right\">" + "<small>" + tran.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "<td width=10% valign=\"top\", align=\"right\">" + "<small>" + tran.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "<td width=10% valign=\"top\", align=\"right\">" + "<small>" + tran.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "</tr>";
						body += "</tbody>";

						// Charges add their tax into total1 and their amount into total2.
						total1 += tran.mTax;
						total2 += tran.mAmount;

						haveTran = true;
					}
				}

				foreach (BrameviaTransaction.sTransDispInfo tran in mTrans) {
					if (tran.mPaymentTypeID > 0 || tran.mExpenseTypeID > 0) {
						// A single empty row separates payments from charges, and only when at
						// least one charge row was printed.
						if (haveTran) {
							if (firstTran) {
								firstTran = false;
								body += "<tr>";
								body += "<td width=10% valign=middle>" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=30% valign=middle>" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=20% valign=middle>" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=10% valign=\"middle\", align=\"center\">" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + "&nbsp" + "</small>" + "</td>";
								body += "</tr>";
							}
						}

						body += "<tr>";
						// Payment rows are dated by their bank date and expense rows by their
						// effective date.
						if (tran.mPaymentTypeID > 0)
							body += "<td width=10% valign=middle>" + "<small>" + tran.mBankDateShort + "</small>" + "</td>";
						else
							body += "<td width=10% valign=middle>" + "<small>" + tran.mDateEffectiveShort + "</small>" + "</td>";
						body += "<td width=30% valign=middle>" + "<small>" + htmlText(tran.mDescription) + "</small>" + "</td>";
						if (mHTMLDocType != HTMLDocType.InvoiceStandAlone && mHTMLDocType != HTMLDocType.ProFormaStandAlone) {
							if (mRes.GroupReservationFolio > 0) {
								if (tran.mOriginalReservationID > 0) {
									includeName		= SdlDB.DBServer.GetGuestName(tran.mOriginalReservationID);
									include1			= tran.mOriginalReservationID.ToString();
								} else {
									includeName		= SdlDB.DBServer.GetGuestName(tran.mReservationID);
									include1			= tran.mReservationID.ToString();
								}

								body += ("<td width=20% valign=middle>" + "<small>" + include1 + " - " + htmlText(includeName) + "</small>" + "</td>");
							} else {
								body += "<td width=20% valign=middle>" + "<small>" + "&nbsp" + "</small>" + "</td>";
							}
						} else {
							body += "<td width=20% valign=middle>" + "<small>" + "&nbsp" + "</small>" + "</td>";
						}
						body += "<td width=10% valign=\"middle\", align=\"center\">" + "<small>" + tran.mQuantity.ToString("") + "</small>" + "</td>";
						body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + tran.mUnitPrice.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + tran.mTax.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "<td width=10% valign=\"middle\", align=\"right\">" + "<small>" + tran.mAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small>" + "</td>";
						body += "</tr>";

						// Payments and expenses are added, not subtracted, so Total Due nets them
						// against charges only through the signs stored in mTax and mAmount.
						total1 += tran.mTax;
						total2 += tran.mAmount;
					}
				}
			}

			body += "</table>";

			body += "<hr>";

			body += "<table border=0, width=100%, align=center, cellspacing=0>";
			body += "<tr>";
			// The totals row follows the same column widths, with total tax under the tax column
			// and the total amount under the amount column.
			body += "<td width=10% valign=middle>" + "<b><small>Total Due</small></b>" + "</td>";
			body += "<td width=30% valign=middle>" + "&nbsp" + "</td>";
			body += "<td width=20% valign=middle>" + "&nbsp" + "</td>";
			body += "<td width=10% valign=\"middle\", align=\"center\">" + "<small>" + "&nbsp" + "</small>" + "</td>";
			body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + "&nbsp" + "</small></b>" + "</td>";
			body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + total1.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b>" + "</td>";
			body += "<td width=10% valign=\"middle\", align=\"right\">" + "<b><small>" + total2.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ### ### ##0.00") + "</small></b>" + "</td>";
			body += "</tr>";
			body += "</table>";

			// Each message's newlines are turned into <br> so that multi-line venue text keeps its
			// breaks in HTML.
			if (mHTMLDocType == HTMLDocType.Invoice || mHTMLDocType == HTMLDocType.InvoiceStandAlone) {
				if (mActiveVenue.InvoiceMessage != null) {
					body += ("<br><br><small>" + mActiveVenue.InvoiceMessage.Replace("\n", "<br>") + "</small>");
				}
			}

			if (mHTMLDocType == HTMLDocType.ProForma || mHTMLDocType == HTMLDocType.ProFormaStandAlone) {
				if (mActiveVenue.ProFormaMessage != null) {
					body += ("<br><br><small>" + mActiveVenue.ProFormaMessage.Replace("\n", "<br>") + "</small>");
				}
			}

			// Deposit, waitlist and quotation messages relate to a booking, so cash-sale documents
			// skip them.
			if (mHTMLDocType != HTMLDocType.InvoiceStandAlone && mHTMLDocType != HTMLDocType.ProFormaStandAlone) {
				if (mHTMLDocType == HTMLDocType.Deposit) {
					if (mActiveVenue.DepositMessage != null) {
						decimal		depositAmount	= mRes.DepositAmount;
						DateTime	depositDate		= mRes.DepositDate;
						string		msg				= mActiveVenue.DepositMessage;

						// The deposit message's #amount# and #date# placeholders are filled from
						// the reservation. With a currency symbol of "$", a deposit of 1500
						// becomes "$ 1500.00".
						msg = msg.Replace("#amount#", depositAmount.ToString(mActiveVenue.CurrencySymbol + " 0.00"));
						msg = msg.Replace("#date#", depositDate.ToString("dddd dd MMMM yyyy"));
						body += ("<br><br><small>" + msg.Replace("\n", "<br>") + "</small>");
						if (mRes.DepositDate >= mRes.DateDeparture) {
							depositDate = mRes.DateArrival;
						}
					}
				}

				if (mHTMLDocType == HTMLDocType.Waitlist) {
					if (mActiveVenue.WaitlistMessage != null) {
						body += ("<br><br><small>" + mActiveVenue.WaitlistMessage.Replace("\n", "<br>") + "</small>");
					}
				}

				if (mHTMLDocType == HTMLDocType.Quotation) {
					if (mActiveVenue.QuotationMessage != null) {
						body += ("<br><br><small>" + mActiveVenue.QuotationMessage.Replace("\n", "<br>") + "</small>");
					}
				}
			}

			// The banking block is printed from the venue's stored bank fields whenever the flag
			// for this document type is on.
			if (mayShowBankingDetails()) {
				body += "<br><br><table border=0, width=100%, align=center, cellspacing=0>";
				body += "<tr>";
				body += "<td width=20%>" + "<b>Banking Details</b>" + "</td>";
				body += "<td width=70%>" + "</td>";
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Account Holder :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankAccountHolder + "</small>" + "</td>");
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Bank Name :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankName + "</small>" + "</td>");
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Branch :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankBranchName + "</small>" + "</td>");
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Branch Code :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankBranchCode + "</small>" + "</td>");
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Account Number :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankAccountNumber + "</small>" + "</td>");
				body += "</tr>";
				body += "<tr>";
				body += "<td>" + "<small>Swift Code :</small>" + "</td>";
				body += ("<td>" + "<small>" + mActiveVenue.BankSwiftCode + "</small>" + "</td>");
				body += "</tr>";
				body += "</table>";
			}

			// The conference application prints the venue's conference cancellation policy, and
			// the other application prints the standard one.
			if (mayShowCancellationPolicy()) {
				if (SdlDB.CurrentApp == Enums.ESIIAPP.ESEMPER) {
					if (mActiveVenue.CancellationPolicyConference != null) {
						body += ("<br><b>Cancellation Policy</b>" + "<br><small>" + mActiveVenue.CancellationPolicyConference.Replace("\n", "<br>") + "</small>");
					}
				} else {
					if (mActiveVenue.CancellationPolicy != null) {
						body += ("<br><b>Cancellation Policy</b>" + "<br><small>" + mActiveVenue.CancellationPolicy.Replace("\n", "<br>") + "</small>");
					}
				}
			}

			return body;
		}



		#endregion

		#region Private functions

		/// <summary>
		/// Convert.ToString turns a null object into an empty string, and HtmlEncode escapes
		/// characters such as &amp; and &lt;, so "Smith &amp; Co" becomes "Smith &amp;amp; Co".
		/// </summary>
		private static string htmlText(object value) {
			return WebUtility.HtmlEncode(Convert.ToString(value));
		}


		/// <summary>
		/// Each document type has its own venue flag for banking details, with stand-alone types
		/// sharing the flag of their base type. A type not listed returns false.
		/// </summary>
		private bool mayShowBankingDetails() {
			if (
				(mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositBanking) ||
				(mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaBanking) ||
				(mHTMLDocType == HTMLDocType.ProFormaStandAlone && mActiveVenue.ProFormaBanking) ||
				(mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking) ||
				(mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) ||
				(mHTMLDocType == HTMLDocType.InvoiceStandAlone && mActiveVenue.InvoiceBanking) ||
				(mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking)
				) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// This follows the same per-type flag pattern as the banking check, using the venue's
		/// cancellation flags.
		/// </summary>
		private bool mayShowCancellationPolicy() {
			if (
				(mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositCancel) ||
				(mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaCancel) ||
				(mHTMLDocType == HTMLDocType.ProFormaStandAlone && mActiveVenue.ProFormaCancel) ||
				(mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel) ||
				(mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) ||
				(mHTMLDocType == HTMLDocType.InvoiceStandAlone && mActiveVenue.InvoiceCancel) ||
				(mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel)
				) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is the per-type package flag. It is only one part of the condition that decides,
		/// for each charge row, whether package details are looked up.
		/// </summary>
		private bool mayShowPackageDetails() {
			if (
				(mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositPackage) ||
				(mHTMLDocType == HTMLDocType.ProForma && mActiveVenue.ProFormaPackage) ||
				(mHTMLDocType == HTMLDocType.ProFormaStandAlone && mActiveVenue.ProFormaPackage) ||
				(mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationPackage) ||
				(mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoicePackage) ||
				(mHTMLDocType == HTMLDocType.InvoiceStandAlone && mActiveVenue.InvoicePackage) ||
				(mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistPackage)
				) {
				return true;
			}

			return false;
		}

		#endregion
	}
}
