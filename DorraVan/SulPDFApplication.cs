/*
 * Builds an A4 PDF for a deposit, invoice, cash sale, pro forma, quotation, rate quote or waitlist
 * document and writes it to a Temp folder under the report path. When the file exists it is then
 * either emailed through SdlMapiEmail or opened. All the work runs from the constructor. It
 * resolves the reservation, addressee and transaction layout, creates the document and its first
 * page, and calls addInvoiceText to lay out the header, addressee, stay details, transaction
 * lines, totals and closing text. Layout shares one vertical cursor, mRow, which nextRow, addText
 * and addTable move down the page; a new page starts when it falls below 30. Amounts can be
 * repeated in an alternate currency, using a rate read from the booking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using sharpPDF;
using sharpPDF.Tables;
using sharpPDF.Fonts;
using sharpPDF.Enumerators;
using DorraVan;

using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DorraVan
{
    /// <summary>
    /// Single-use builder: every field is filled during construction, and mDoc and mPage are
    /// cleared once the file is written, so an instance has nothing left to draw on afterwards.
    /// </summary>
    public class SulPDFApplication
    {
        /// <summary>
        /// Vertical cursor in PDF points, counted up from the page bottom. createNewPage resets it
        /// to 800, nextRow subtracts from it and removeRow adds back. A value under 30 makes
        /// checkPage and addTable start a new page.
        /// </summary>
        private int mRow;
        /// <summary>
        /// Helvetica font references, fetched in the constructor after the document exists.
        /// newTable and every text call use them, so addInvoiceText must not run before they are
        /// set.
        /// </summary>
        private pdfAbstractFont mFont;
        private pdfAbstractFont mFontBold;
        /// <summary>
        /// Printed for Invoice and CashSale documents. When above zero, the date line shows that
        /// invoice's issue date instead of today.
        /// </summary>
        private int mInvoiceID;
        /// <summary>
        /// Display rows from the transaction layout loader. A row with a product ID is a charge; a
        /// row with a payment or expense type ID goes in the second section.
        /// </summary>
        private List<BrameviaTransaction.sTransDispInfo> mTrans;
        private BrameviaReservation mRes;
        /// <summary>
        /// Reservations of the group, used for room and guest counts and for widening the stay
        /// dates. When null, those figures come from mRes alone.
        /// </summary>
        private List<BrameviaReservation> mReses;
        private HTMLDocType mHTMLDocType;
        /// <summary>
        /// Right x-coordinate for separator lines. Tables start at x 30, and the header, stay and
        /// charge tables have column widths summing to 540, so they end here.
        /// </summary>
        private int mMaxRight = 570;
        private SdlVenueInfo mActiveVenue = null;
        private pdfDocument mDoc = null;
        private pdfPage mPage = null;
        private bool mIsGuest = false;
        private bool mUseGroupPax = true;
        /// <summary>
        /// Symbol of the alternate currency, or null when no cached currency matches its name;
        /// getAmountString and getAltCurr then fall back to the venue symbol.
        /// </summary>
        private string mAltCurrSymbol = null;
        /// <summary>
        /// Multiplier from venue currency to alternate currency; getAltCurr converts nothing while
        /// it is zero or negative.
        /// </summary>
        private decimal mAltCurrencyRate = 0;
        /// <summary>
        /// True for the default column layout. False when the document type's template setting
        /// equals 2: the tax column then repeats the excluding-tax price, and the levy columns get
        /// no width.
        /// </summary>
        private bool mLayout1 = true;
        private int levyRowsCount = 0;
        /// <summary>
        /// Offset from the end of the addressee table that picks the row receiving the next
        /// right-hand contact detail. It starts at 1, meaning the last row added, and grows by one
        /// for each missing detail, so later details move up into the gap.
        /// </summary>
        private int mLastRowWithData = 1;
        private int levysStartRow = 0;
        /// <summary>
        /// Whether any display row carries levies. It decides whether the levy column gets width,
        /// and it is passed to getTranHeader when the header repeats on a new page. It keeps its
        /// initial true when mTrans is null.
        /// </summary>
        private bool mLevyMoreThanZero = true;

        /// <summary>
        /// pContact and pAccount choose the addressee, pTrans is handed to the layout loader with
        /// pDoSort, and pIsEmail selects mailing over opening. Failures inside the try are reported
        /// in a message box and not rethrown.
        /// </summary>
        public SulPDFApplication(HTMLDocType pHTMLDocType, int pInvoiceID, BrameviaReservation pRes, List<BrameviaReservation> pReses, List<BrameviaTransaction> pTrans, SdlContact pContact, SdlAccount pAccount, bool pIsEmail, bool pIsGuest, bool pUseGroupPax, bool pDoSort = true)
        {
            // This setup runs before the try block, so an exception here reaches the caller
            // instead of the message box.
            if (SdlCache.ActiveVenueAltCurrencyActivated)
            {
                // Takes the symbol of the first currency whose name matches the venue's alternate
                // currency; the break stops at that first match.
                foreach (BrameviaCurrency c in SdlCache.Currencies.Where(C => C.Name == SdlCache.ActiveVenueAltCurrencyName))
                {
                    mAltCurrSymbol = c.Symbol;
                    break;
                }

                // Uses the rate stored on the booking for a saved reservation, otherwise the
                // cached alternate currency's rate.
                mAltCurrencyRate = getAltCurrRateFromBooking(pRes);
            }

            try
            {
                mActiveVenue = SdlDB.DBServer.GetActiveVenue();

                // eMail and CashSale documents ignore pRes, so for them mRes always comes from the
                // parameterless LoadReservation below.
                if (pHTMLDocType != HTMLDocType.eMail && pHTMLDocType != HTMLDocType.CashSale)
                    mRes = pRes;
                if (mRes == null)
                    mRes = SdlDB.DBServer.LoadReservation(); // default as this may be an AR type transaction

                // Rate quotes skip addressee resolution; instead their transactions get
                // position-based IDs so the layout loader can tie levies to their source.
                if (pHTMLDocType != HTMLDocType.RateQuote)
                {

                    // Only for a real account. The contact passed in is replaced by one chosen
                    // from the reservation. The branch order below matters: the first test is a
                    // narrower form of the second, so swapping them would send the agent case with
                    // a payment contact to the booked-by contact instead.
                    if (pAccount != null && pAccount.accountID > 0)
                    {
                        // A blank contact is loaded first so a non-null contact exists even if the
                        // loads below are skipped.
                        if (pContact == null)
                            pContact = SdlDB.DBServer.LoadContact(-1);

                        // we want to get the Contact NOT from the ReservationTable when the Res Other Account is the same as the 
                        // Agent Account OR if the PaymentContactID is not ZERO!!!
                        if (mRes.OtherAccID == pAccount.accountID && mRes.OtherAccID == mRes.AgentID && mRes.PaymentContactID > 0)
                            pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                        else if (mRes.OtherAccID == pAccount.accountID)
                            pContact = SdlDB.DBServer.LoadContact(mRes.BookedByContactID);
                        else if (mRes.AgentID == pAccount.accountID)
                            pContact = SdlDB.DBServer.LoadContact(mRes.PaymentContactID);
                        else
                            pContact = SdlDB.DBServer.LoadContact(pAccount.defaultContactID);
                    }
                }

                else
                {
                    // Each transaction with no ID takes its list position plus one; for example,
                    // the third item becomes ID 3.
                    for (int ii = 0; ii < pTrans.Count; ii++)
                    {
                        if (pTrans[ii].TransactionID <= 0)
                        {
                            pTrans[ii].TransactionID = ii + 1;
                        }

                        // A negative LevyID marks the levy source. Every levy transaction
                        // (positive LevyID) from the same original reservation has its
                        // LevySource_TransactionID set to that source's position plus one.
                        if (pTrans[ii].LevyID < 0)
                        {
                            for (int jj = 0; jj < pTrans.Count; jj++)
                                if (pTrans[jj].OriginalReservationID == pTrans[ii].OriginalReservationID && pTrans[jj].LevyID > 0)
                                {
                                    pTrans[jj].LevySource_TransactionID = ii + 1;
                                }
                        }
                    }
                }

                // These fields must be set before the layout loader and addInvoiceText run, as
                // both read them.
                mIsGuest = pIsGuest;
                mReses = pReses;
                mInvoiceID = pInvoiceID;
                mHTMLDocType = pHTMLDocType;
                mUseGroupPax = pUseGroupPax;

                // The conference application uses its own layout loader; both return display rows
                // for the full transaction view built from mRes and pTrans.
                if (SdlDB.CurrentApp == AppIdentification.LordaliaConferenceSUL)
                {
                    ConfTransactionLayout lyt = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.ALL_DISPLAY, mRes, pTrans, pHTMLDocType, pDoSort);
                    mTrans = lyt.Transactions;
                }
                else
                {
                    BrameviaTransactionLayout lyt = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.ALL_DISPLAY, mRes, pTrans, pHTMLDocType, pDoSort);
                    mTrans = lyt.Transactions;
                }

                // The title is shown at the top of the page and also passed as the PDF document
                // title; a type not handled in the switch gets an empty title.
                string documentTitle = string.Empty;
                switch (mHTMLDocType)
                {
                    case HTMLDocType.Deposit: documentTitle = mActiveVenue.DepositHeader; break;
                    case HTMLDocType.Invoice:
                    case HTMLDocType.CashSale: documentTitle = mActiveVenue.InvoiceHeader; break;
                    case HTMLDocType.Proforma:
                    case HTMLDocType.eMail: documentTitle = mActiveVenue.ProFormaHeader; break;
                    case HTMLDocType.Waitlist: documentTitle = mActiveVenue.WaitlistHeader; break;
                    case HTMLDocType.Quotation: documentTitle = mActiveVenue.QuotationHeader; break;
                    // Rate quotes have no venue-configured header, so the title is fixed.
                    case HTMLDocType.RateQuote: documentTitle = "Quotation"; break;
                }

                // The Temp folder under the report path is created when missing; addInvoiceText
                // later saves the logo bitmap into the same folder.
                string liExcel;
                liExcel = SdlCache.GetReportPath() + "Temp";
                if (!Directory.Exists(SdlCache.GetReportPath() + "Temp"))
                {
                    Directory.CreateDirectory(SdlCache.GetReportPath() + "Temp");
                }

                // File-name prefix: the account name and an underscore when the contact belongs to
                // an account, followed by the contact's display name.
                string docInfo = "";

                if (pContact != null)
                {
                    if (pContact.accountID > 0)
                        docInfo = SdlDB.DBServer.GetAccountName(pContact.accountID) + "_";
                    docInfo += SdlCache.DisplayName(pContact);

                    // Replace invalid characters in file name
                    docInfo = docInfo.Replace("\\", "&");
                    // Slashes become '&' and the other characters Windows forbids in file names
                    // are dropped. For example, "A/B: Ltd" becomes "A&B: Ltd" and then "A&B Ltd".
                    docInfo = docInfo.Replace("/", "&");
                    docInfo = docInfo.Replace(":", "");
                    docInfo = docInfo.Replace("*", "");
                    docInfo = docInfo.Replace("?", "");
                    docInfo = docInfo.Replace("\"", "");
                    docInfo = docInfo.Replace("<", "");
                    docInfo = docInfo.Replace(">", "");
                    docInfo = docInfo.Replace("|", "");
                }
                else
                    if (mHTMLDocType == HTMLDocType.eMail || mHTMLDocType == HTMLDocType.CashSale)
                        docInfo = "Casual Sale";
                    else if (mHTMLDocType == HTMLDocType.RateQuote)
                        docInfo = "Quotation";
                    else
                        docInfo = "Unknown";

                liExcel = liExcel + Path.DirectorySeparatorChar;

                // The name is prefix_reservationID_day_month_year_hour_minute_second.pdf, with the
                // reservation part only for a saved reservation. Parts are not zero-padded, so
                // minute seven is written as "7".
                liExcel = liExcel + docInfo + "_";
                if (mRes.ReservationID > 0)
                    liExcel = liExcel + mRes.ReservationID + "_";
                liExcel = liExcel + DateTime.Now.Day + "_";
                liExcel = liExcel + DateTime.Now.Month + "_";
                liExcel = liExcel + DateTime.Now.Year + "_";
                liExcel = liExcel + DateTime.Now.Hour + "_";
                liExcel = liExcel + DateTime.Now.Minute + "_";
                liExcel = liExcel + DateTime.Now.Second.ToString();
                liExcel = liExcel + ".pdf";

                // Order matters here. The document must exist before createNewPage adds the first
                // page and before fonts can be fetched, and the fonts must be set before
                // addInvoiceText builds any table.
                mDoc = new pdfDocument(documentTitle, "Lordalia");
                createNewPage();

                mFont = mDoc.getFontReference(predefinedFont.csHelvetica);
                mFontBold = mDoc.getFontReference(predefinedFont.csHelveticaBold);

                addInvoiceText(documentTitle, pContact, pAccount);

                // createPDF writes every page added so far to the path; the page and document
                // references are released right after.
                mDoc.createPDF(liExcel);
                mPage = null;
                mDoc = null;

                // Only a file that was actually written is emailed or opened.
                if (File.Exists(liExcel))
                {
                    if (pIsEmail)
                    {
                        SdlContact sc = pContact;
                        // Without a usable email address, the PDF is opened even when emailing was
                        // requested.
                        if (sc == null || sc.EmailAddress == null || sc.EmailAddress == "")
                        {
                            System.Diagnostics.Process.Start(liExcel);
                        }
                        else
                        {
                            // The recipient list holds only the contact's address; the two nulls
                            // leave the other recipient lists empty.
                            String mailBody = "Dear " + SdlCache.DisplayName(sc) + ",\n\nPlease review the attached file(s).";
                            String[] pTo = { sc.EmailAddress };
                            String[] pFiles = { liExcel };
                            SdlMapiEmail objSendMail = new SdlMapiEmail();
                            objSendMail.sendClient(mailBody, pTo, null, null, pFiles);
                        }
                    }
                    else
                    {
                        // Process.Start on a file path opens it with the application the shell
                        // associates with PDF files.
                        System.Diagnostics.Process.Start(liExcel);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message includes the exception text and stack trace; the return leaves the
                // instance with no file written or opened.
                MessageBox.Show("Could not create PDF Document !" + "\n\nException Details :\n" + ex.Message + "\n" + ex.StackTrace, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
        }

        /// <summary>
        /// Moves the cursor back up by one standard 15-point row.
        /// </summary>
        private void removeRow()
        {
            removeRow(15);
        }

        /// <summary>
        /// Raises the cursor by pRowHeight points, undoing a nextRow of the same height.
        /// </summary>
        private void removeRow(int pRowHeight)
        {
            mRow = mRow + pRowHeight;
        }

        /// <summary>
        /// Advances by one standard 15-point row and returns the new y.
        /// </summary>
        private int nextRow()
        {
            return nextRow(15);
        }

        /// <summary>
        /// Lowers the cursor by pRowHeight points and returns the new value, e.g. 800 becomes 793
        /// for a 7-point row.
        /// </summary>
        private int nextRow(int pRowHeight)
        {
            return mRow = mRow - pRowHeight;
        }

        /// <summary>
        /// Same as the coloured overload, drawn in black.
        /// </summary>
        private void addText(string pText, int pX, pdfAbstractFont pFont, int pFontSize)
        {
            addText(pText, pX, pFont, pFontSize, getPDFColor(System.Drawing.Color.Black));
        }

        /// <summary>
        /// Draws text at x pX on the current cursor line. Tabs and carriage returns are removed and
        /// the ends trimmed. Each line after the first moves the cursor down 15 points, and
        /// checkPage runs before each line so a long message can continue on a new page. The cursor
        /// is left on the last line drawn, so callers must advance it before drawing more.
        /// </summary>
        private void addText(string pText, int pX, pdfAbstractFont pFont, int pFontSize, pdfColor pColor)
        {
            pText = pText.Replace("\t", "");
            pText = pText.Replace("\r", "").Trim();
            if (pText.Contains("\n"))
            {
                string[] lines = pText.Split('\n');
                for (int count = 0; count < lines.Length; count++)
                {
                    if (count > 0)
                        nextRow();

                    checkPage();
                    mPage.addText(lines[count], pX, mRow, pFont, pFontSize, pColor);
                }
            }
            else
            {
                checkPage();
                mPage.addText(pText, pX, mRow, pFont, pFontSize, pColor);
            }
        }

        /// <summary>
        /// Lays out the whole document in page order, advancing mRow through each block. The blocks
        /// are the venue header (logo or text), title and reference lines, date, addressee and stay
        /// details, the charge and payment table with totals and optional summary, then
        /// document-type messages, banking details, cancellation policy and a sign-off for
        /// quotations.
        /// </summary>
        private void addInvoiceText(string docName, SdlContact contact, SdlAccount account)
        {
            // Despite the name, this is the x position of the banking-detail values, next to
            // labels drawn at x 30.
            int SummaryValueWidth = 110;
            // The title table's single centered column spans the page width less 55.
            int LeftWidth = mPage.width - 55;
            pdfTableRow tableRow;
            pdfTable tableHeading;

            // One-shot flag so the spacer row between charges and payments is added only before
            // the first payment or expense.
            bool showTotals = true;

            // sLevies is set once any product row is listed, sPayments once any payment or expense
            // row is listed; each gates its section's sub-total row.
            bool sLevies = false;
            bool sPayments = false;

            string customHeading = string.Empty;

            // The undecorated totals are per-section and reset between charges and payments. The
            // d-prefixed totals run across the whole table and feed the Balance and summary rows.
            decimal totalIncludedLevies = 0;
            decimal totalTax = 0;
            decimal totalAmount = 0;
            decimal dTotalPayments = 0;
            decimal dTotalExpenses = 0;
            decimal dTotalNet = 0;
            decimal dTotalTax = 0;
            decimal dTotalLevy = 0;
            decimal dSalesNet = 0;
            decimal dSubTotalTax = 0;
            SdlImage siLogo;
            int vLogoWidth = 0;
            int vLogoHeight = 0;

            // Alternate-currency mirrors of the totals above, accumulated only when the alternate
            // currency is active.
            decimal dTransAmount_Alt = 0;
            decimal dTransLevies_Alt = 0;
            decimal dTransTax_Alt = 0;
            decimal dExpenseAmount_Alt = 0;
            decimal dTotalNet_Alt = 0;
            decimal dTotalTax_Alt = 0;
            decimal dTotalLevy_Alt = 0;
            decimal dTotalPayments_Alt = 0;
            decimal dSalesNet_Alt = 0;
            decimal dSubTotalTax_Alt = 0;

            // The logo is scaled to the fixed header height and saved as a bitmap in the Temp
            // folder the constructor created, so the PDF library can load it from a file.
            if (mActiveVenue.LogoImageID > 0)
            {
                if (Directory.Exists(SdlCache.GetReportPath() + "Temp"))
                {
                    siLogo = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                    vLogoWidth = siLogo.Image.Width;
                    vLogoHeight = siLogo.Image.Height;
                    // Rescales to 130 points high and caps the width; see getImageSize.
                    getImageSize(ref vLogoHeight, ref vLogoWidth);
                    siLogo.Image.Save(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + "Logo.bmp", ImageFormat.Bmp);
                }
            }

            // The logo replaces the text header only when the venue asks for a custom header;
            // otherwise the bitmap is saved but not drawn.
            if (mActiveVenue.LogoImageID > 0 && mActiveVenue.ShowCustomHeader)
            {
                // Moves the cursor down by the logo height less 10; for a 130-point logo it goes
                // from 800 to 680.
                mRow = mRow - (vLogoHeight - 10);
                mDoc.addImageReference(SdlCache.GetReportPath() + "Temp" + Path.DirectorySeparatorChar + "Logo.bmp", "ex");
                // The x coordinate centers the logo between 30 and 570. For example, a width of
                // 260 gives (570 − 260 + 30) / 2 = 170, so the image spans 170 to 430 around the
                // midpoint 300.
                mPage.addImage(mDoc.getImageReference("ex"), (mMaxRight - vLogoWidth + 30) / 2, mRow, vLogoHeight, vLogoWidth);
            }
            else
            {
                // Line breaks in the venue address become ", " so the address fits one 8-point
                // cell in the right column.
                customHeading = mActiveVenue.AddressWorkAddress;
                customHeading = customHeading.Replace("\n", ", ").Trim().Replace("\r", "").Trim();

                addText(SdlCache.ActiveVenueName, 30, mFontBold, 14);
                nextRow();

                // Three columns of 30, 160 and 350 points fill the 540 points from x 30 to
                // mMaxRight: labels, values, and the right-aligned venue address.
                tableHeading = newTable();
                tableHeading.tableHeader.addColumn(30, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(160, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(350, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 13;
                tableRow[0].addText("Reg :", mFontBold, 8);
                tableRow[1].addText(mActiveVenue.CompanyRegNumber, mFont, 8);
                tableRow[2].addText(customHeading, mFont, 8);
                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 13;
                tableRow[0].addText(SdlCache.GetDefaultTaxName() + " :", mFontBold, 8);
                tableRow[1].addText(mActiveVenue.VATRegNo, mFont, 8);
                tableRow[2].addText(mActiveVenue.AddressWorkCity, mFont, 8);
                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 13;
                tableRow[0].addText("Tel :", mFontBold, 8);
                tableRow[1].addText(mActiveVenue.TelBusiness, mFont, 8);
                // The province is prefixed only when present, giving "Province, Country" or just
                // "Country".
                if (string.IsNullOrEmpty(mActiveVenue.AddressWorkProv))
                    tableRow[2].addText(SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name, mFont, 8);
                else
                    tableRow[2].addText(mActiveVenue.AddressWorkProv + ", " + SdlCache.CountryGet(mActiveVenue.AddressWorkCntryID).Name, mFont, 8);
                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 13;
                tableRow[0].addText("Fax :", mFontBold, 8);
                tableRow[1].addText(mActiveVenue.TelFax, mFont, 8);
                tableRow[2].addText(mActiveVenue.AddressWorkCode, mFont, 8);
                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 13;
                tableRow[0].addText("Email :", mFontBold, 8);
                tableRow[1].addText(mActiveVenue.EmailManager, mFont, 8, getPDFColor(System.Drawing.Color.Blue));
                tableRow[2].addText(mActiveVenue.WebSite, mFont, 8, getPDFColor(System.Drawing.Color.Blue));
                tableHeading.addRow(tableRow);

                // addTable leaves the cursor one row below the table; the extra nextRow adds more
                // space before the full-width rule.
                addTable(tableHeading, 30);
                nextRow();
                mPage.drawLine(30, mRow, mMaxRight, mRow);
            }

            // The single centered column holds the title, the reference line and, for invoices,
            // the invoice number.
            tableHeading = newTable();
            tableHeading.tableHeader.addColumn(LeftWidth, predefinedAlignment.AlignCenter, predefinedVerticalAlignment.AlignTop);
            tableRow = tableHeading.createRow();
            tableRow.rowHeight = 15;
            tableRow[0].addText(docName, mFontBold, 12);
            tableHeading.addRow(tableRow);

            tableRow = tableHeading.createRow();
            tableRow.rowHeight = 15;
            // For a rate quote, the row created above is never added, so no reference line
            // appears.
            if (mHTMLDocType == HTMLDocType.eMail || mHTMLDocType == HTMLDocType.CashSale)
            {
                tableRow[0].addText("Reference : Cash Sale", mFontBold, 8);
                tableHeading.addRow(tableRow);
            }
            else
                if (mHTMLDocType != HTMLDocType.RateQuote)
                {
                    tableRow[0].addText("Reference No. " + mRes.ReservationID, mFontBold, 8);
                    tableHeading.addRow(tableRow);
                }

            // Only Invoice and CashSale documents carry an invoice number.
            if (mHTMLDocType == HTMLDocType.Invoice  || mHTMLDocType == HTMLDocType.CashSale)
            {
                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                tableRow[0].addText("Invoice No. " + mInvoiceID, mFontBold, 8);
                tableHeading.addRow(tableRow);
            }

            addTable(tableHeading, 30);

            if (mHTMLDocType == HTMLDocType.RateQuote)
            {
                addText("To whom it may concern", 30, mFont, 8);
                nextRow();
            }
            // The invoice is loaded in two steps: an empty object first, which LoadInvoice1 then
            // fills by ID.
            if (mInvoiceID > 0)
            {
                BrameviaInvoice invoice = SdlDB.DBServer.LoadInvoice();
                SdlDB.DBServer.LoadInvoice1(ref invoice, mInvoiceID);
                addText(invoice.IssueDate.ToString("dddd dd MMMM yyyy"), 30, mFontBold, 8);
            }
            else
            {
                addText(DateTime.Now.ToString("dddd dd MMMM yyyy"), 30, mFontBold, 8);
            }

            // Reservation information
            if (mHTMLDocType != HTMLDocType.eMail && mHTMLDocType != HTMLDocType.CashSale)
            {
                if (mHTMLDocType != HTMLDocType.RateQuote)
                {
                    customHeading = string.Empty;
                    // Blank records with ID -1 stand in for missing ones, so the fields below can
                    // be read without null checks.
                    if (contact == null)
                        contact = SdlDB.DBServer.LoadContact(-1);
                    if (account == null)
                        account = SdlDB.DBServer.LoadAccount(-1);
                    // A contact with no saved record shows the account's phone, fax and email in
                    // the right-hand column instead.
                    if (contact.ContactID <= 0)
                    {
                        contact.TelNumberCell = account.cellNo;
                        contact.TelNumberWork = account.telNo;
                        contact.FaxNumberWork = account.faxNo;
                        contact.EmailAddress = account.emailAddress;
                    }
                    // The postal address comes from the account when there is one, otherwise from
                    // the contact; the city, province and postal code rows below follow the same
                    // choice.
                    if (account.accountID > 0)
                    {
                        customHeading = account.AddressPostalAddress;
                    }
                    else
                    {
                        customHeading = contact.AddressPostalAddress;
                    }

                    // Address lines are joined with ", " and carriage returns dropped, so the
                    // whole address fits one row.
                    customHeading = customHeading.Replace("\n", ", ").Trim();
                    customHeading = customHeading.Replace("\r", "").Trim();

                    nextRow();
                    tableHeading = newTable();
                    tableHeading.tableHeader.addColumn(80, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(270, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(50, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(155, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("Attention :", mFontBold, 8);
                    // Names the contact when it has a first name or surname; otherwise the account
                    // name stands in.
                    if (!string.IsNullOrEmpty(contact.Firstname) || !string.IsNullOrEmpty(contact.Lastname))
                    {
                        tableRow[1].addText(SdlDB.DBServer.GetContactTitleNameSurname(contact.ContactID), mFont, 8);
                    }
                    else
                    {
                        tableRow[1].addText(String.IsNullOrEmpty(account.name) ? "" : account.name, mFont, 8);
                    }
                    // The tax-number label depends on the venue ID: two specific IDs print "VAT
                    // No.", all others "Tax No.".
                    if (account.accountID > 0)
                    {
                        if (mActiveVenue.VenueID == 16795 || mActiveVenue.VenueID == 16796)
                            tableRow[2].addText("VAT No. :", mFontBold, 8);
                        else
                            tableRow[2].addText("Tax No. :", mFontBold, 8);

                        tableRow[3].addText(account.VATRegNumber, mFont, 8);
                    }
                    tableHeading.addRow(tableRow);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    // The account name goes under the contact's name only when the first row
                    // showed the contact; otherwise the account name was already shown there.
                    if (!string.IsNullOrEmpty(contact.Firstname) || !string.IsNullOrEmpty(contact.Lastname))
                    {
                        tableRow[1].addText(String.IsNullOrEmpty(account.name) ? "" : account.name, mFont, 8);
                    }
                    if (!String.IsNullOrEmpty(mRes.Voucher))
                    {
                        tableRow[2].addText("Voucher :", mFontBold, 8);
                        tableRow[3].addText(mRes.Voucher, mFont, 8);
                    }
                    tableHeading.addRow(tableRow);

                    // Conferences show the group name. Account-billed stays show the reservation's
                    // own guest, since the attention line names the billing contact.
                    if (mRes.IsConference)
                    {
                        tableRow = tableHeading.createRow();
                        tableRow.rowHeight = 15;
                        tableRow[0].addText("Conference for :", mFontBold, 8);
                        tableRow[1].addText(mRes.GroupName, mFont, 8);

                        tableHeading.addRow(tableRow);
                    }
                    else
                    {
                        if (account.accountID > 0)
                        {
                            tableRow = tableHeading.createRow();
                            tableRow.rowHeight = 15;
                            tableRow[0].addText("Guest :", mFontBold, 8);
                            tableRow[1].addText(SdlDB.DBServer.GetContactTitleNameSurname(mRes.ContactID), mFont, 8);
                            tableHeading.addRow(tableRow);
                        }
                    }

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("Address :", mFontBold, 8);
                    tableRow[1].addText(customHeading, mFont, 8);
                    tableHeading.addRow(tableRow);

                    // Right-hand contact details are written into rows already added, at index
                    // rowsCount − mLastRowWithData. With all present, Tel sits on the Address row,
                    // Email on the city row, Fax on the province row and Cell on the postal code
                    // row. If Tel is missing, the offset grows to 2, so after the city row is
                    // added Email still lands on the Address row.
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    if (!string.IsNullOrEmpty(customHeading))
                    {
                        if (account.accountID > 0)
                            tableRow[1].addText(account.AddressPostalCity, mFont, 8);
                        else
                            tableRow[1].addText(contact.AddressPostalCity, mFont, 8);
                    }
                    // Row index 0 is the attention row; the row built here is not yet added, so
                    // rowsCount − 1 is the Address row.
                    if (!String.IsNullOrEmpty(contact.TelNumberWork))
                    {
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][2].addText("Tel :", mFontBold, 8);
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][3].addText(contact.TelNumberWork, mFont, 8);
                    }
                    else
                    {
                        mLastRowWithData++;
                    }
                    tableHeading.addRow(tableRow);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    if (!string.IsNullOrEmpty(customHeading))
                    {
                        if (account.accountID > 0)
                        {
                            if (string.IsNullOrEmpty(account.AddressPostalProv))
                                tableRow[1].addText(account.AddressPostalCntry, mFont, 8);
                            else
                                tableRow[1].addText(account.AddressPostalProv + ", " + account.AddressPostalCntry, mFont, 8);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(contact.AddressPostalProv))
                                tableRow[1].addText(contact.AddressPostalCntry, mFont, 8);
                            else
                                tableRow[1].addText(contact.AddressPostalProv + ", " + contact.AddressPostalCntry, mFont, 8);
                        }
                    }
                    // The province row holds the country even when no province is set; the email
                    // is drawn in blue like the venue's own.
                    if (!string.IsNullOrEmpty(contact.EmailAddress))
                    {
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][2].addText("Email :", mFontBold, 8);
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][3].addText(contact.EmailAddress, mFont, 8, getPDFColor(System.Drawing.Color.Blue));
                    }
                    else
                    {
                        mLastRowWithData++;
                    }
                    tableHeading.addRow(tableRow);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    if (!string.IsNullOrEmpty(customHeading))
                    {
                        if (account.accountID > 0)
                            tableRow[1].addText(account.AddressPostalCode, mFont, 8);
                        else
                            tableRow[1].addText(contact.AddressPostalCode, mFont, 8);
                    }
                    if (!string.IsNullOrEmpty(contact.FaxNumberWork))
                    {
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][2].addText("Fax :", mFontBold, 8);
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][3].addText(contact.FaxNumberWork, mFont, 8);
                    }
                    else
                    {
                        mLastRowWithData++;
                    }
                    tableHeading.addRow(tableRow);

                    // No further row is added after this, so the cell number reuses the postal
                    // code row, or an earlier one if details were missing.
                    if (!string.IsNullOrEmpty(contact.TelNumberCell))
                    {
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][2].addText("Cell :", mFontBold, 8);
                        tableHeading[tableHeading.rowsCount - mLastRowWithData][3].addText(contact.TelNumberCell, mFont, 8);
                    }

                    // The addressee table ends the block, followed by the stay table below.
                    addTable(tableHeading, 30);
                }
                else
                {
                    // Rate quotes have no addressee, so only one blank row separates the date from
                    // the stay details.
                    nextRow();
                }
                // Six columns of 80, 140, 80, 50, 80 and 110 points fill the 540-point width as
                // three label/value pairs.
                tableHeading = newTable();
                tableHeading.tableHeader.addColumn(80, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(140, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(80, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(50, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(80, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(110, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);

                // A group name is shown only for reservations that belong to a group folio.
                if (mRes.GroupReservationFolio > 0)
                {
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("Group Name : ", mFontBold, 8);
                    tableRow[1].addText(mRes.GroupName, mFont, 8);
                    tableHeading.addRow(tableRow);
                }
                if (mHTMLDocType == HTMLDocType.Deposit)
                {
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("Status : ", mFontBold, 8);
                    tableRow[1].addText(SdlCache.GetReservationStatus(mRes.ReservationStatusID).Description, mFont, 8);
                    tableHeading.addRow(tableRow);
                }

                // Conferences show start and end dates only; other stays also get rooms, nights
                // and guest counts.
                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                if (mRes.IsConference)
                {
                    tableRow[0].addText("Start Date :", mFontBold, 8);
                    tableRow[1].addText(mRes.DateArrival.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    tableHeading.addRow(tableRow);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("End Date :", mFontBold, 8);
                    tableRow[1].addText(mRes.DateDeparture.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    tableHeading.addRow(tableRow);
                }
                else
                {
                    // These dates start as the reservation's own and may be widened below by the
                    // group's split reservations.
                    DateTime alArrivalDate = new DateTime();
                    DateTime alDepartureDate = new DateTime();

                    alArrivalDate = mRes.DateArrival;
                    alDepartureDate = mRes.DateDeparture;

                    // In group mode the master folio counts every loaded reservation as a room.
                    // For deposit, pro forma and invoice documents, any other reservation shows 1.
                    // Quotes always show the count, and other types leave the cell empty.
                    tableRow[2].addText("No of Rooms :", mFontBold, 8);
                    if (mReses != null)
                    {
                        if ((mHTMLDocType == HTMLDocType.Deposit || mHTMLDocType == HTMLDocType.Proforma) || mHTMLDocType == HTMLDocType.Invoice)
                        {
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio)
                            {
                                tableRow[3].addText(mReses.Count.ToString(), mFont, 8);
                            }
                            else
                            {
                                tableRow[3].addText("1", mFont, 8);
                            }
                        }
                        else
                            if (mHTMLDocType == HTMLDocType.RateQuote || mHTMLDocType == HTMLDocType.Quotation)
                            {
                                tableRow[3].addText(mReses.Count.ToString(), mFont, 8);
                            }
                    }
                    else
                    {
                        tableRow[3].addText("1", mFont, 8);
                    }
                    tableRow[4].addText("No of Adults :", mFontBold, 8);
                    // The adult count comes from mRes unless the group loop below applies.
                    int liAdult = 0;
                    if (mReses != null)
                    {
                        if ((mHTMLDocType == HTMLDocType.Deposit || mHTMLDocType == HTMLDocType.Proforma) || mHTMLDocType == HTMLDocType.Invoice)
                        {
                            // Group figures apply only to the master folio itself when group pax
                            // are enabled. Non-split reservations add their adults, and the split
                            // reservation that is the folio replaces the running total. For
                            // example, with A (not split, 2 adults), folio B (split, 3) and C (not
                            // split, 1), the count goes 2, then 3, then 4.
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio && mUseGroupPax)
                            {
                                foreach (BrameviaReservation res1 in mReses)
                                {
                                    // Only split reservations widen the shown arrival and
                                    // departure dates.
                                    if (res1.Split_ReservationID > 0)
                                    {
                                        if (res1.DateArrival < alArrivalDate)
                                            alArrivalDate = res1.DateArrival;
                                        if (res1.DateDeparture > alDepartureDate)
                                            alDepartureDate = res1.DateDeparture;
                                        if (res1.ReservationID == mRes.GroupReservationFolio)
                                        {
                                            liAdult = res1.Adults;
                                        }
                                    }
                                    else
                                    {
                                        liAdult = liAdult + res1.Adults;
                                    }
                                }
                                tableRow[5].addText(liAdult.ToString(), mFont, 8);
                            }
                            else
                            {
                                tableRow[5].addText(mRes.Adults.ToString(), mFont, 8);
                            }
                        }
                        else
                        {
                            // Quotes and other types with a group list always use the group count,
                            // with no master-folio or group-pax check.
                            foreach (BrameviaReservation res1 in mReses)
                            {
                                if (res1.Split_ReservationID > 0)
                                {
                                    if (res1.DateArrival < alArrivalDate)
                                        alArrivalDate = res1.DateArrival;
                                    if (res1.DateDeparture > alDepartureDate)
                                        alDepartureDate = res1.DateDeparture;
                                    if (res1.ReservationID == mRes.GroupReservationFolio)
                                    {
                                        liAdult = res1.Adults;
                                    }
                                }
                                else
                                {
                                    liAdult = liAdult + res1.Adults;
                                }
                            }
                            tableRow[5].addText(liAdult.ToString(), mFont, 8);
                        }
                    }
                    else
                    {
                        tableRow[5].addText(mRes.Adults.ToString(), mFont, 8);
                    }
                    tableRow[0].addText("Arrival Date :", mFontBold, 8);
                    tableRow[1].addText(alArrivalDate.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    tableHeading.addRow(tableRow);

                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[0].addText("Departure Date :", mFontBold, 8);
                    tableRow[1].addText(alDepartureDate.ToString("dddd dd MMMM yyyy"), mFont, 8);
                    tableRow[2].addText("Nights :", mFontBold, 8);
                    // Nights are whole days between the possibly widened dates; any time-of-day
                    // remainder is dropped by TimeSpan.Days.
                    tableRow[3].addText((alDepartureDate - alArrivalDate).Days.ToString(), mFont, 8);
                    tableRow[4].addText("No of Children :", mFontBold, 8);
                    if (mReses != null)
                    {
                        int liChildren = 0;
                        if ((mHTMLDocType == HTMLDocType.Deposit || mHTMLDocType == HTMLDocType.Proforma) || mHTMLDocType == HTMLDocType.Invoice)
                        {
                            // Unlike the adult count, this loop breaks at the folio's split
                            // reservation, so reservations listed after it add nothing. The dates
                            // are not widened again here.
                            if (mRes.ChargeMaster && mRes.ReservationID == mRes.GroupReservationFolio && mUseGroupPax)
                            {
                                foreach (BrameviaReservation res1 in mReses)
                                {
                                    if (res1.Split_ReservationID > 0)
                                    {
                                        if (res1.ReservationID == mRes.GroupReservationFolio)
                                        {
                                            liChildren = res1.Child1 + res1.Child2 + res1.Child3;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        liChildren = liChildren + res1.Child1 + res1.Child2 + res1.Child3;
                                    }
                                }
                                tableRow[5].addText(liChildren.ToString(), mFont, 8);
                            }
                            else
                            {
                                tableRow[5].addText((mRes.Child1 + mRes.Child2 + mRes.Child3).ToString(), mFont, 8);
                            }
                        }
                        else
                        {
                            foreach (BrameviaReservation res1 in mReses)
                            {
                                if (res1.Split_ReservationID > 0)
                                {
                                    if (res1.ReservationID == mRes.GroupReservationFolio)
                                    {
                                        liChildren = res1.Child1 + res1.Child2 + res1.Child3;
                                        break;
                                    }
                                }
                                else
                                {
                                    liChildren = liChildren + res1.Child1 + res1.Child2 + res1.Child3;
                                }
                            }
                            tableRow[5].addText(liChildren.ToString(), mFont, 8);
                        }
                    }
                    else
                    {
                        tableRow[5].addText((mRes.Child1 + mRes.Child2 + mRes.Child3).ToString(), mFont, 8);
                    }
                    tableHeading.addRow(tableRow);
                }

                addTable(tableHeading, 30);
            }

            tableHeading = newTable();

            // The layout is fixed here, before the header row and column widths that depend on it
            // are built.
            mLayout1 = !isLayout2();

            // With no transactions, only the column header is added, and mLevyMoreThanZero keeps
            // its initial true value.
            if (mTrans == null)
            {
                tableHeading.tableHeader.addColumn(50, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                if (mLayout1)
                {
                    tableHeading.tableHeader.addColumn(SdlCache.ActiveVenueAltCurrencyActivated ? 165 : 230, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                }
                else
                {
                    tableHeading.tableHeader.addColumn(SdlCache.ActiveVenueAltCurrencyActivated ? 265 : 330, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                }
                tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(SdlCache.ActiveVenueAltCurrencyActivated ? 65 : 0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);

                tableHeading.addRow(getTranHeader(tableHeading, mLevyMoreThanZero));
            }
            else
            {
                totalTax = 0;
                totalIncludedLevies = 0;
                totalAmount = 0;
                dTransAmount_Alt = 0;
                dTransLevies_Alt = 0;
                dTransTax_Alt = 0;

                // This becomes true as soon as any row has nonzero levies, and false only when
                // none do.
                mLevyMoreThanZero = false;
                foreach (BrameviaTransaction.sTransDispInfo td in mTrans)
                {
                    mLevyMoreThanZero = td.mLevies != 0;
                    if (mLevyMoreThanZero)
                    {
                        break;
                    }
                }

                // Widths always total 540. Levy column present: 50+230+65+65+65+65, or 165 for the
                // description plus a 65-wide alternate column. No levies: the description widens
                // to 295 (230 with the alternate column). Layout 2 zeroes columns 2 and 3.
                tableHeading.tableHeader.addColumn(50, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                if (mLayout1)
                {
                    tableHeading.tableHeader.addColumn(mLevyMoreThanZero ? (SdlCache.ActiveVenueAltCurrencyActivated ? 165 : 230) : (SdlCache.ActiveVenueAltCurrencyActivated ? 230 : 295), predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(mLevyMoreThanZero ? 65 : 0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                }
                else
                {
                    tableHeading.tableHeader.addColumn(SdlCache.ActiveVenueAltCurrencyActivated ? 295 : 360, predefinedAlignment.AlignLeft, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                    tableHeading.tableHeader.addColumn(0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                }

                tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(65, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);
                tableHeading.tableHeader.addColumn(SdlCache.ActiveVenueAltCurrencyActivated ? 65 : 0, predefinedAlignment.AlignRight, predefinedVerticalAlignment.AlignTop);

                tableHeading.addRow(getTranHeader(tableHeading, mLevyMoreThanZero));

                foreach (BrameviaTransaction.sTransDispInfo trDispInfo in mTrans)
                {
                    // Charge row with amount 115 incl. 15 tax and levies 11.5 incl. 1.5 levy tax:
                    // price excl 100, levy excl 10, tax 16.5 (layout 1) and total 126.5.
                    if (trDispInfo.mProductID > 0)
                    {
                        tableRow = tableHeading.createRow();
                        tableRow.rowHeight = 15;
                        tableRow[0].addText(trDispInfo.mDateEffectiveShort, mFont, 8);
                        tableRow[1].addText(trDispInfo.mDescription.Replace("\n", "").Replace("\r", ""), mFont, 8);
                        tableRow[2].addText(getAmountString(trDispInfo.mAmount - trDispInfo.mTax), mFont, 8);
                        tableRow[3].addText(getAmountString(trDispInfo.mLevies - trDispInfo.mLevyTaxes), mFont, 8);
                        if (mLayout1)
                            tableRow[4].addText(getAmountString(trDispInfo.mTax + trDispInfo.mLevyTaxes), mFont, 8);
                        else
                            tableRow[4].addText(getAmountString(trDispInfo.mAmount - trDispInfo.mTax), mFont, 8);
                        tableRow[5].addText(getAmountString(trDispInfo.mAmount + trDispInfo.mLevies), mFont, 8);

                        // The alternate column shows the row total converted with the booking
                        // rate.
                        if (SdlCache.ActiveVenueAltCurrencyActivated)
                            tableRow[6].addText(getAltCurr(trDispInfo.mAmount + trDispInfo.mLevies, true), mFont, 8);

                        tableHeading.addRow(tableRow);

                        levysStartRow = tableHeading.rowsCount;

                        // Despite its name, totalTax collects levies excl and totalIncludedLevies
                        // collects tax, matching columns 3 and 4 of the sub-total row.
                        totalAmount += (trDispInfo.mAmount - trDispInfo.mTax);
                        totalTax += (trDispInfo.mLevies - trDispInfo.mLevyTaxes);
                        totalIncludedLevies += (trDispInfo.mTax + trDispInfo.mLevyTaxes);

                        dSalesNet += (trDispInfo.mAmount - trDispInfo.mTax);
                        dTotalLevy += (trDispInfo.mLevies - trDispInfo.mLevyTaxes);
                        dSubTotalTax += (trDispInfo.mTax + trDispInfo.mLevyTaxes);

                        dTotalNet += (trDispInfo.mAmount - trDispInfo.mTax);
                        dTotalTax += (trDispInfo.mTax + trDispInfo.mLevyTaxes);

                        // Unformatted conversions are parsed back with Convert.ToDecimal; both
                        // sides use the current culture, so the decimal separator round-trips.
                        if (SdlCache.ActiveVenueAltCurrencyActivated)
                        {
                            dTransAmount_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mAmount - trDispInfo.mTax, false));
                            dTransLevies_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mLevies - trDispInfo.mLevyTaxes, false));
                            dTransTax_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mTax + trDispInfo.mLevyTaxes, false));

                            dTotalNet_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mAmount - trDispInfo.mTax, false));
                            dTotalLevy_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mLevies - trDispInfo.mLevyTaxes, false));
                            dTotalTax_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mTax + trDispInfo.mLevyTaxes, false));
                            dSalesNet_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mAmount - trDispInfo.mTax, false));
                            dSubTotalTax_Alt += Convert.ToDecimal(getAltCurr(trDispInfo.mTax + trDispInfo.mLevyTaxes, false));
                        }

                        ++levyRowsCount;
                        sLevies = true;
                    }
                }
                // Charge sub-total, shown only when charges were listed and the venue enables
                // sub-totals.
                if (sLevies && mActiveVenue.ShowSubTotals)
                {
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[1].columnAlign = predefinedAlignment.AlignRight;
                    tableRow[1].addText("Sub-Total", mFontBold, 8);
                    tableRow[2].addText(getAmountString(totalAmount), mFontBold, 8);
                    tableRow[3].addText(getAmountString(totalTax), mFontBold, 8);
                    if (mLayout1)
                        tableRow[4].addText(getAmountString(totalIncludedLevies), mFontBold, 8);
                    else
                        tableRow[4].addText(getAmountString(totalAmount), mFontBold, 8);
                    // Excl price plus levy excl plus tax; with the example above, 100 + 10 + 16.5
                    // = 126.5, the same as amount plus levies.
                    tableRow[5].addText(getAmountString(totalAmount + totalTax + totalIncludedLevies), mFontBold, 8);

                    if (SdlCache.ActiveVenueAltCurrencyActivated)
                        tableRow[6].addText(getAmountString(dTransAmount_Alt + dTransLevies_Alt + dTransTax_Alt, true), mFontBold, 8);

                    tableHeading.addRow(tableRow);
                }
                // Section totals restart for payments and expenses; the d-prefixed totals carry
                // on.
                totalTax = 0;
                totalIncludedLevies = 0;
                totalAmount = 0;
                dTransLevies_Alt = 0;
                dTransTax_Alt = 0;
                dTransAmount_Alt = 0;

                foreach (BrameviaTransaction.sTransDispInfo th in mTrans)
                {
                    // Rows that are neither products nor payments or expenses appear nowhere in
                    // the table.
                    if (th.mPaymentTypeID > 0 || th.mExpenseTypeID > 0)
                    {
                        // A blank spacer row separates charges from the first payment or expense,
                        // and only when charges were listed.
                        if (sLevies)
                        {
                            if (showTotals)
                            {
                                showTotals = false;
                                tableRow = tableHeading.createRow();
                                tableRow.rowHeight = 15;

                                tableHeading.addRow(tableRow);
                            }
                        }
                        tableRow = tableHeading.createRow();
                        tableRow.rowHeight = 15;
                        // Payments add their full amount to the Payments line and show the bank
                        // date. Expenses add their excl amount to Expenses and their tax to the
                        // summary tax.
                        if (th.mPaymentTypeID > 0)
                        {
                            dTotalPayments += th.mAmount;
                            if (SdlCache.ActiveVenueAltCurrencyActivated)
                                dTotalPayments_Alt += Convert.ToDecimal(getAltCurr(th.mAmount, false));

                            tableRow[0].addText(th.mBankDateShort, mFont, 8);
                        }
                        else
                        {
                            dTotalExpenses += th.mAmount - th.mTax;
                            dSubTotalTax += th.mTax;
                            if (SdlCache.ActiveVenueAltCurrencyActivated)
                            {
                                dExpenseAmount_Alt += Convert.ToDecimal(getAltCurr(th.mAmount - th.mTax, false));
                                dSubTotalTax_Alt += Convert.ToDecimal(getAltCurr(th.mTax, false));
                            }

                            tableRow[0].addText(th.mDateEffectiveShort, mFont, 8);
                        }
                        // Column 3 stays empty for payments and expenses; their levies are not
                        // shown.
                        tableRow[1].addText(th.mDescription, mFont, 8);
                        tableRow[2].addText(getAmountString(th.mAmount - th.mTax), mFont, 8);
                        if (mLayout1)
                            tableRow[4].addText(getAmountString(th.mTax), mFont, 8);
                        else
                            tableRow[4].addText(getAmountString(th.mAmount - th.mTax), mFont, 8);
                        tableRow[5].addText(getAmountString(th.mAmount), mFont, 8);

                        if (SdlCache.ActiveVenueAltCurrencyActivated)
                            tableRow[6].addText(getAltCurr(th.mAmount, true), mFont, 8);

                        tableHeading.addRow(tableRow);

                        // Payments and expenses both feed dTotalNet and dTotalTax, so the Balance
                        // covers charges, expenses and payments together, with each amount as
                        // stored.
                        totalAmount += (th.mAmount - th.mTax);
                        totalIncludedLevies += (th.mTax + th.mLevyTaxes);
                        dTotalNet += (th.mAmount - th.mTax);
                        dTotalTax += (th.mTax + th.mLevyTaxes);

                        if (SdlCache.ActiveVenueAltCurrencyActivated)
                        {
                            dTotalNet_Alt += Convert.ToDecimal(getAltCurr(th.mAmount - th.mTax, false));
                            dTotalTax_Alt += Convert.ToDecimal(getAltCurr(th.mTax + th.mLevyTaxes, false));

                            dTransAmount_Alt += Convert.ToDecimal(getAltCurr(th.mAmount - th.mTax, false));
                            dTransTax_Alt += Convert.ToDecimal(getAltCurr(th.mTax + th.mLevyTaxes, false));
                        }

                        sPayments = true;
                    }
                }
                // Payment/expense sub-total: excl amount plus tax, with no levy column.
                if (sPayments && mActiveVenue.ShowSubTotals)
                {
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[1].columnAlign = predefinedAlignment.AlignRight;
                    tableRow[1].addText("Sub-Total", mFontBold, 8);
                    tableRow[2].addText(getAmountString(totalAmount), mFontBold, 8);
                    if (mLayout1)
                        tableRow[4].addText(getAmountString(totalIncludedLevies), mFontBold, 8);
                    else
                        tableRow[4].addText(getAmountString(totalAmount), mFontBold, 8);
                    tableRow[5].addText(getAmountString(totalAmount + totalIncludedLevies), mFontBold, 8);

                    if (SdlCache.ActiveVenueAltCurrencyActivated)
                        tableRow[6].addText(getAmountString(dTransAmount_Alt + dTransTax_Alt, true), mFontBold, 8);

                    tableHeading.addRow(tableRow);
                }
            }

            // The Balance row is added in every case, even with no transactions, where it shows
            // zero.
            tableRow = tableHeading.createRow();
            tableRow.rowHeight = 15;
            tableRow[4].columnAlign = predefinedAlignment.AlignRight;
            tableRow[4].addText("Balance", mFontBold, 8);
            tableRow[5].addText(getAmountString(dTotalNet + dTotalLevy + dTotalTax), mFontBold, 8);
            
            if (SdlCache.ActiveVenueAltCurrencyActivated)
                tableRow[6].addText(getAmountString(dTotalNet_Alt + dTotalLevy_Alt + dTotalTax_Alt, true), mFontBold, 8);
            
            tableHeading.addRow(tableRow);

            int summaryRowIndent = 0;

            // The summary rows repeat the totals in columns 4 and 5. The separator lines drawn
            // after the table rely on their order and on the 15-point row height.
            if (mActiveVenue.ShowSummary)
            {
                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                tableRow[4].addText("Sales Excl", mFontBold, 8);
                tableRow[5].addText(getAmountString(dSalesNet), mFontBold, 8);

                if (SdlCache.ActiveVenueAltCurrencyActivated)
                    tableRow[6].addText(getAmountString(dSalesNet_Alt, true), mFontBold, 8);

                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                if (mLayout1)
                    tableRow[4].addText("Expenses Excl", mFontBold, 8);
                else
                    tableRow[4].addText("Expenses", mFontBold, 8);
                tableRow[5].addText(getAmountString(dTotalExpenses), mFontBold, 8);

                if (SdlCache.ActiveVenueAltCurrencyActivated)
                    tableRow[6].addText(getAmountString(dExpenseAmount_Alt, true), mFontBold, 8);

                tableHeading.addRow(tableRow);

                // Per-levy summary rows. Each distinct LevyID from the underlying transactions is
                // summed once over all transactions as Amount less Tax1. Only positive sums are
                // shown, in first-seen order.
                if (mTrans != null)
                {
                    Levy levyData;
                    List<Levy> lvies = new List<Levy>();
                    List<int> LiLevies = new List<int>();

                    foreach (BrameviaTransaction.sTransDispInfo tinfo in mTrans)
                    {
                        foreach (BrameviaTransaction trans in tinfo.mTransacts)
                        {
                            if (trans.LevyID > 0)
                            {
                                if (LiLevies.Contains(trans.LevyID))    // already exists, no double counting!
                                    continue;

                                levyData = new Levy();
                                levyData.LevyID = trans.LevyID;
                                LiLevies.Add(trans.LevyID);

                                foreach (BrameviaTransaction.sTransDispInfo tinfo1 in mTrans)
                                {
                                    foreach (BrameviaTransaction trans1 in tinfo1.mTransacts)
                                    {
                                        if (trans1.LevyID == trans.LevyID)
                                        {
                                            levyData.Amount += trans1.Amount;
                                            levyData.Amount -= trans1.Tax1;
                                        }
                                    }
                                }

                                if (levyData.Amount > 0)
                                    lvies.Add(levyData);
                            }
                        }
                    }

                    // Each shown levy adds one row, and summaryRowIndent counts them so the lines
                    // drawn later move up by 15 points per row.
                    foreach (Levy levy in lvies)
                    {
                        if (levy.Amount > 0)
                        {
                            summaryRowIndent++;
                            tableRow = tableHeading.createRow();
                            tableRow.rowHeight = 15;
                            tableRow[4].addText(SdlCache.GetLevyName(levy.LevyID), mFontBold, 8);
                            tableRow[5].addText(getAmountString(levy.Amount), mFontBold, 8);

                            if (SdlCache.ActiveVenueAltCurrencyActivated)
                                tableRow[6].addText(getAltCurr(levy.Amount, true), mFontBold, 8);

                            tableHeading.addRow(tableRow);
                        }
                    }
                }

                // The tax row appears only when total tax is nonzero; the line offsets after the
                // table add 15 for it.
                if (dTotalTax != 0)
                {
                    tableRow = tableHeading.createRow();
                    tableRow.rowHeight = 15;
                    tableRow[4].addText(SdlCache.GetDefaultTaxName(), mFontBold, 8);
                    tableRow[5].addText(getAmountString(dTotalTax), mFontBold, 8);

                    if (SdlCache.ActiveVenueAltCurrencyActivated)
                        tableRow[6].addText(getAmountString(dTotalTax_Alt, true), mFontBold, 8);

                    tableHeading.addRow(tableRow);
                }
                // Sales excl plus expenses excl plus all tax plus levies excl.
                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                tableRow[4].addText("Sub - Total", mFontBold, 8);
                tableRow[5].addText(getAmountString(dSalesNet + dTotalExpenses + dSubTotalTax + dTotalLevy), mFontBold, 8);

                if (SdlCache.ActiveVenueAltCurrencyActivated)
                    tableRow[6].addText(getAmountString(dSalesNet_Alt + dExpenseAmount_Alt + dSubTotalTax_Alt + dTotalLevy_Alt, true), mFontBold, 8);

                tableHeading.addRow(tableRow);

                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                tableRow[4].addText("Payments", mFontBold, 8);
                tableRow[5].addText(getAmountString(dTotalPayments), mFontBold, 8);

                if (SdlCache.ActiveVenueAltCurrencyActivated)
                    tableRow[6].addText(getAmountString(dTotalPayments_Alt, true), mFontBold, 8);

                tableHeading.addRow(tableRow);

                // Same figure as the Balance row above the summary.
                tableRow = tableHeading.createRow();
                tableRow.rowHeight = 15;
                tableRow[4].addText("Balance", mFontBold, 8);
                tableRow[5].addText(getAmountString(dTotalNet + dTotalLevy + dTotalTax), mFontBold, 8);

                if (SdlCache.ActiveVenueAltCurrencyActivated)
                    tableRow[6].addText(getAmountString(dTotalNet_Alt + dTotalLevy_Alt + dTotalTax_Alt, true), mFontBold, 8);

                tableHeading.addRow(tableRow);
            }

            // Draws a rule under the first row of each page's part and repeats the column header
            // on each new page.
            addTable(tableHeading, 30, true, true);

            if (mActiveVenue.ShowSummary)
            {
                // Offsets count 15-point rows up from just below the last summary row. +30 and +60
                // mark short lines above the final Balance and above the Sub-Total. The higher
                // pair sits above the Sales Excl row and above the first Balance row. For example,
                // with a tax row and two levy rows, the full-width line is at yPos + 120 + 30 =
                // yPos + 150.
                int xPos = mMaxRight - 130;
                int yPos = mRow - 1;
                mPage.drawLine(30, yPos + ((dTotalTax != decimal.Zero ? 120 : 105) + (15*summaryRowIndent)) , mMaxRight, yPos + ((dTotalTax != decimal.Zero ? 120 : 105) + (15 * summaryRowIndent)));
                mPage.drawLine(xPos, yPos + (dTotalTax != decimal.Zero ? 105 : 90) + (15 * summaryRowIndent), mMaxRight, yPos + (dTotalTax != decimal.Zero ? 105 : 90) + (15 * summaryRowIndent));
                mPage.drawLine(xPos, yPos + 60, mMaxRight, yPos + 60);
                mPage.drawLine(xPos, yPos + 30, mMaxRight, yPos + 30);
            }
            else
                mPage.drawLine(30, mRow + 28, mMaxRight, mRow + 28);    //remove influence of separate tableRow

            // Closing texts are 7-point, each starting one 7-point step below the current line.
            if (mHTMLDocType == HTMLDocType.RateQuote)
            {
                nextRow(7);
                addText("This is a quote only. Please contact us if you wish to make a booking.", 30, mFont, 7);
            }

            // Invoice-type documents show the venue's invoice message when one is set.
            if (mHTMLDocType == HTMLDocType.Invoice || mHTMLDocType == HTMLDocType.CashSale)
            {
                if (!String.IsNullOrEmpty(mActiveVenue.InvoiceMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.InvoiceMessage, 30, mFont, 7);
                }
            }

            // eMail documents use the pro forma message, as they use the pro forma header.
            if (mHTMLDocType == HTMLDocType.Proforma || mHTMLDocType == HTMLDocType.eMail)
            {
                if (!String.IsNullOrEmpty(mActiveVenue.ProFormaMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.ProFormaMessage, 30, mFont, 7);
                }
            }

            if (mHTMLDocType != HTMLDocType.eMail && mHTMLDocType != HTMLDocType.CashSale)
                if (mHTMLDocType == HTMLDocType.Deposit)
                {
                    if (!String.IsNullOrEmpty(mActiveVenue.DepositMessage))
                    {
                        // "#amount#" is replaced with the deposit amount in the custom format
                        // "<symbol> 0.00", and "#date#" with the long-form deposit date.
                        decimal depAmount = mRes.DepositAmount;
                        DateTime depDate = mRes.DepositDate;
                        string depMessage = mActiveVenue.DepositMessage;
                        depMessage = depMessage.Replace("#amount#", depAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + " 0.00"));
                        depMessage = depMessage.Replace("#date#", depDate.ToString("dddd dd MMMM yyyy"));
                        nextRow(7);
                        addText(depMessage, 30, mFont, 7);
                    }
                }

            if (mHTMLDocType == HTMLDocType.Waitlist)
            {
                if (!String.IsNullOrEmpty(mActiveVenue.WaitlistMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.WaitlistMessage, 30, mFont, 7);
                }
            }

            if (mHTMLDocType == HTMLDocType.Quotation)
            {
                if (!String.IsNullOrEmpty(mActiveVenue.QuotationMessage))
                {
                    nextRow(7);
                    addText(mActiveVenue.QuotationMessage, 30, mFont, 7);
                }
            }

            // Labels are drawn at x 30 and values at x 110, each pair on its own 7-point line
            // after one blank row.
            if (mayShowBankingDetails())
            {
                nextRow(); // Create a space!
                nextRow(7); addText("Banking Details", 30, mFontBold, 7);
                nextRow(7); addText("Account Holder :", 30, mFont, 7); addText(mActiveVenue.BankAccountHolder, SummaryValueWidth, mFont, 7);
                nextRow(7); addText("Bank Name :", 30, mFont, 7); addText(mActiveVenue.BankName, SummaryValueWidth, mFont, 7);
                nextRow(7); addText("Branch :", 30, mFont, 7); addText(mActiveVenue.BankBranchName, SummaryValueWidth, mFont, 7);
                nextRow(7); addText("Branch Code :", 30, mFont, 7); addText(mActiveVenue.BankBranchCode, SummaryValueWidth, mFont, 7);
                nextRow(7); addText("Account Number :", 30, mFont, 7); addText(mActiveVenue.BankAccountNumber, SummaryValueWidth, mFont, 7);
                nextRow(7); addText("Swift Code :", 30, mFont, 7); addText(mActiveVenue.BankSwiftCode, SummaryValueWidth, mFont, 7);
            }

            // The conference application prints its own cancellation policy text; either is
            // skipped when empty.
            if (mayShowCancellationPolicy())
            {
                if (SdlDB.CurrentApp == AppIdentification.LordaliaConferenceSUL)
                {
                    if (!String.IsNullOrEmpty(mActiveVenue.CancellationPolicyConference))
                    {
                        nextRow();
                        nextRow(7);
                        addText("Cancellation Policy", 30, mFontBold, 7);
                        nextRow(7);
                        addText(mActiveVenue.CancellationPolicyConference, 30, mFont, 7);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(mActiveVenue.CancellationPolicy))
                    {
                        nextRow();
                        nextRow(7);
                        addText("Cancellation Policy", 30, mFontBold, 7);
                        nextRow(7);
                        addText(mActiveVenue.CancellationPolicy, 30, mFont, 7);
                    }
                }
            }

            // Quotations end with a sign-off naming the logged-in user.
            if (mHTMLDocType == HTMLDocType.Quotation)
            {
                nextRow();
                nextRow();
                addText("Regards", 30, mFontBold, 8);
                nextRow();
                addText(SdlCache.DisplayName(SdlCache.ActiveUser.UserID), 30, mFont, 8);
            }
        }

        /// <summary>
        /// Reads the template setting matching the document type, falling back to the venue's
        /// invoice format for other types. Only a setting of 2 selects layout 2.
        /// </summary>
        private bool isLayout2()
        {
            int test = mActiveVenue.InvoiceFormat;
            if (mHTMLDocType == HTMLDocType.eMail || mHTMLDocType == HTMLDocType.Proforma)
                test = mActiveVenue.WordProformaTemplate;
            else
                if (mHTMLDocType == HTMLDocType.CashSale || mHTMLDocType == HTMLDocType.Invoice)
                    test = mActiveVenue.WordInvoiceTemplate;
                else
                    if (mHTMLDocType == HTMLDocType.Deposit)
                        test = mActiveVenue.WordDepositTemplate;
                    else
                        if (mHTMLDocType == HTMLDocType.Quotation || mHTMLDocType == HTMLDocType.RateQuote)
                            test = mActiveVenue.WordQuotationTemplate;
                        else
                            if (mHTMLDocType == HTMLDocType.Waitlist)
                                test = mActiveVenue.WordWaitlistTemplate;

            return test == 2 ? true : false;
        }

        /// <summary>
        /// Scales to a fixed height of 130 points while keeping the aspect ratio, then caps the
        /// width at 540 without rescaling the height. For example, 200 high and 400 wide gives
        /// factor ≈1.54, then 130 by 260. A zero height gives a zero factor, and the integer
        /// conversion of the result throws.
        /// </summary>
        private void getImageSize(ref int height, ref int width)
        {
            int size = 540;
            int max_height = 130;
            if (height != max_height)
		    {
			    double factor = Convert.ToDouble(height) / Convert.ToDouble(max_height);
			    height = Convert.ToInt32(height / factor);
			    width = Convert.ToInt32(width / factor);
		    }

		    if (width > size)
			    width = size;
        }

        /// <summary>
        /// Formats with two decimals after the currency symbol. The alternate symbol is used only
        /// when asked for and known; otherwise the venue's symbol is used. No conversion happens
        /// here.
        /// </summary>
        private string getAmountString(decimal pAmount, bool pIsAltCurr = false)
        {
            if (pIsAltCurr && !string.IsNullOrEmpty(mAltCurrSymbol))
                return pAmount.ToString(mAltCurrSymbol + "# ##0.00");
            else
                return pAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + "# ##0.00");
        }

        /// <summary>
        /// True when the document type's banking flag is set. eMail follows the pro forma flag,
        /// CashSale the invoice flag, and rate quotes never show banking details.
        /// </summary>
        private bool mayShowBankingDetails()
        {
	        if ((mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositBanking) ||
		        (mHTMLDocType == HTMLDocType.Proforma && mActiveVenue.ProFormaBanking) ||
                (mHTMLDocType == HTMLDocType.eMail && mActiveVenue.ProFormaBanking) ||
		        (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationBanking) ||
		        (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceBanking) ||
		        (mHTMLDocType == HTMLDocType.CashSale && mActiveVenue.InvoiceBanking) ||
		        (mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistBanking))
			    return true;
	        return false;
        }

        /// <summary>
        /// Same mapping as mayShowBankingDetails, using the venue's cancellation-policy flags.
        /// </summary>
        private bool mayShowCancellationPolicy()
        {
	        if ((mHTMLDocType == HTMLDocType.Deposit && mActiveVenue.DepositCancel) ||
		        (mHTMLDocType == HTMLDocType.Proforma && mActiveVenue.ProFormaCancel) ||
                (mHTMLDocType == HTMLDocType.eMail && mActiveVenue.ProFormaCancel) ||
		        (mHTMLDocType == HTMLDocType.Quotation && mActiveVenue.QuotationCancel) ||
		        (mHTMLDocType == HTMLDocType.Invoice && mActiveVenue.InvoiceCancel) ||
		        (mHTMLDocType == HTMLDocType.CashSale && mActiveVenue.InvoiceCancel) ||
		        (mHTMLDocType == HTMLDocType.Waitlist && mActiveVenue.WaitlistCancel))
			    return true;
	        return false;
        }

        /// <summary>
        /// Copies the red, green and blue components of a System.Drawing colour into the PDF colour
        /// type.
        /// </summary>
        private pdfColor getPDFColor(System.Drawing.Color pColor)
        {
            return new pdfColor(pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// Earlier pages stay in mDoc; only mPage moves to the new A4 page, and the cursor returns
        /// to the top at 800.
        /// </summary>
        private void createNewPage()
        {
            mRow = 800;
            mPage = mDoc.addPage(predefinedPageSize.csA4);
        }

        /// <summary>
        /// A borderless, unpadded table with black-on-white 8-point styles: Helvetica for the
        /// header and Courier for rows. Cells given their own font in addText use that font
        /// instead.
        /// </summary>
        private pdfTable newTable()
        {
            return new pdfTable(mDoc, 0, getPDFColor(System.Drawing.Color.White), 0, new pdfTableStyle(mFont, 8, getPDFColor(System.Drawing.Color.Black), getPDFColor(System.Drawing.Color.White)), new pdfTableStyle(mDoc.getFontReference(predefinedFont.csCourier), 8, getPDFColor(System.Drawing.Color.Black), getPDFColor(System.Drawing.Color.White)));
        }

        /// <summary>
        /// Builds the transaction column header. It is used both for the main table and when
        /// addTable repeats the header on a new page.
        /// </summary>
        private pdfTableRow getTranHeader(pdfTable pTable, bool inclLevyCol)
        {
            pdfTableRow returnRow = pTable.createRow();
            returnRow.rowHeight = 15;
            returnRow[0].addText("Date", mFontBold, 9);
            returnRow[1].addText("Description", mFontBold, 9);
            returnRow[2].addText("Price (Excl)", mFontBold, 9);
            // The levy heading is written even when the column has zero width, so it is hidden
            // then.
            returnRow[3].addText(mActiveVenue.LevyHeading + " (Excl)", mFontBold, 9);
            if (mLayout1)
                returnRow[4].addText(SdlCache.GetDefaultTaxName(), mFontBold, 9);
            else
                returnRow[4].addText("Price (Excl)", mFontBold, 9);
            if (mLayout1)
                returnRow[5].addText("Total Price", mFontBold, 9);
            else
                returnRow[5].addText("Price (Incl)", mFontBold, 9);

            if (SdlCache.ActiveVenueAltCurrencyActivated)
                returnRow[6].addText(SdlCache.ActiveVenueAltCurrencyName, mFontBold, 9);
            return returnRow;
        }

        /// <summary>
        /// Empty table with the same styles, border, padding and column layout, used by addTable to
        /// collect the rows that fit on one page.
        /// </summary>
        private pdfTable createTempTable(pdfTable pTable)
        {
            pdfTable returnTable = new pdfTable(mDoc, pTable.borderSize, pTable.borderColor, pTable.cellpadding, pTable.tableHeader.rowStyle, pTable.rowStyle);
            for (int count = 0; count < pTable.tableHeader.columnsCount; count++)
            {
                returnTable.tableHeader.addColumn(pTable.tableHeader[count].columnWidth, pTable.tableHeader[count].columnAlign, pTable.tableHeader[count].columnVerticalAlign);
            }
            return returnTable;

        }

        private void addTable(pdfTable pTable, int pX)
        {
            addTable(pTable, pX, false, false);
        }

        /// <summary>
        /// Splits a table across pages. Rows are copied into a temporary table while a running y,
        /// starting at the cursor, drops by each row's height. When it would fall below 30, the
        /// collected rows are placed at the cursor, a new page is started and the triggering row
        /// begins a fresh table. The cursor ends one row below the last part.
        /// </summary>
        private void addTable(pdfTable pTable, int pX, bool addTableLines, bool pHasHeader)
        {
            pdfTable tmpTable = createTempTable(pTable);
            int rowSize = mRow;

            for (int count = 0; count < pTable.rowsCount; count++)
            {
                // For example, from mRow 100 with 15-point rows the running y goes 85, 70, 55, 40,
                // 25, so the fifth row starts the new page.
                rowSize = rowSize - pTable[count].rowHeight;
                if (rowSize < 30)
                {
                    tmpTable.coordX = pX;
                    tmpTable.coordY = mRow;
                    mPage.addTable(tmpTable);
                    if (addTableLines)
                    {
                        // The rule sits 17 points below the table top, just under the 15-point
                        // first row, which is the header when pHasHeader is set.
                        mPage.drawLine(pX, mRow - 17, mMaxRight, mRow - 17);
                    }
                    createNewPage();
                    rowSize = mRow;
                    tmpTable = createTempTable(pTable);
                    if (pHasHeader)
                    {
                        tmpTable.addRow(getTranHeader(tmpTable, mLevyMoreThanZero));
                    }
                }
                tmpTable.addRow(pTable[count]);
            }

            tmpTable.coordX = pX;
            tmpTable.coordY = mRow;
            mPage.addTable(tmpTable);
            if (addTableLines)
            {
                mPage.drawLine(pX, mRow - 17, mMaxRight, mRow - 17);
            }

            // Only the rows of the last part move the cursor, since earlier parts were placed on
            // previous pages.
            int aiRowHeight = 0;
            for (int ii = 0; ii < tmpTable.rowsCount; ii++)
            {
                aiRowHeight = tmpTable[ii].rowHeight;
                nextRow(aiRowHeight);
            }
            // Next row is needed because the RowHeight is used to add
            // the negative amount for the bottom line... so the bottom
            // line is 2 lines below the end of the last line of text
            nextRow(aiRowHeight);
            
        }

        /// <summary>
        /// Used by addText; addTable does its own page-break check.
        /// </summary>
        private void checkPage()
        {
            if (mRow < 30)
            {
                createNewPage();
            }
        }

        /// <summary>
        /// Converts with the booking rate when it is positive. Zero amounts and non-positive rates
        /// pass through unchanged, e.g. 200 at a rate of 0.05 becomes 10. The unformatted result
        /// uses the current culture, so callers can parse it back with Convert.ToDecimal.
        /// </summary>
        private string getAltCurr(decimal pAmmDecimal, bool formatted=true)
        {
            // The venue's symbol stands in when no alternate currency symbol was found.
            string lsSym = string.IsNullOrEmpty(mAltCurrSymbol) ? SdlCache.ActiveVenueCurrencySymbol : mAltCurrSymbol;

            if (pAmmDecimal != 0 && mAltCurrencyRate > 0)
                pAmmDecimal = pAmmDecimal * mAltCurrencyRate;

            return (formatted ? pAmmDecimal.ToString(lsSym + "# ##0.00") : pAmmDecimal.ToString(System.Globalization.CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Starts from the cached alternate currency's rate and, for a saved reservation, replaces
        /// it with the CurrencyRate column of that reservation row. The default stays when no row
        /// is found.
        /// </summary>
        private decimal getAltCurrRateFromBooking(BrameviaReservation pRes) 
        {
            decimal ldRate = SdlCache.GetAltCurrency().ExchangeRate;

            if( pRes == null || pRes.ReservationID <= 0)
                return ldRate;

            string laSQL = "SELECT CurrencyRate FROM SdReservations WHERE ReservationID=" + pRes.ReservationID;
            System.Data.DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(laSQL));

            if(dt.Rows.Count > 0)
                ldRate = SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[0]);
      
            return ldRate;
        }
        #region Structures

        /// <summary>
        /// A value type with LevyID and Amount; Amount starts at zero, and each instance is filled
        /// before being added to the list.
        /// </summary>
        private struct Levy
        {
            public int LevyID;
            public decimal Amount;
        }

        #endregion
    }
}
