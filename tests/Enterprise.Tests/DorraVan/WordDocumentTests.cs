/*
 * Drives DorraVan document output against ServerFixture's LordaliaServer: Word merges of invoices,
 * pro formas, receipts and conference quotations, HTML and PDF invoices, the report writer's
 * workbook, HTML and CSV output, and spreadsheet imports. The constructor seeds tax, product,
 * contact and venue rows once and copies the Reports templates into a folder of its own. It then
 * points SdlDB.DefaultReportsPath and the browser variable at that folder and sets up the cache
 * and the active user; Dispose puts the path back and deletes the folder. Tests change venue
 * settings through venue, build charges with sale and reservations with stay, and find output with
 * made, which polls Temp because some documents are written on a thread of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DorraVan;
using Enterprise.Tests.Server;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using Xunit;
using static Enterprise.Tests.Support.Word;

namespace Enterprise.Tests.DorraVan
{
    /// <summary>
    /// The documents on LordaliaServer (ServerFixture's venue, named Lakeside Lodge, with Ann Smith as contact 3): Word
    /// merges of the templates of Reports into a Temp copy that holds the data, HTML documents handed to the browser
    /// (the browser stand-in records them), and the report writer's workbooks and CSV files.
    /// </summary>
    public class WordDocumentTests : IClassFixture<ServerFixture>, IDisposable
    {
        /// <summary>
        /// The fixture's server, reached by every test in the class.
        /// </summary>
        readonly ILordaliaServer s;
        /// <summary>
        /// reports is a new folder for each test instance. It ends in a slash, so paths below are
        /// built by plain concatenation. displayed is the file named by ENTERPRISE_BROWSER_FILE,
        /// which the HTML test reads back.
        /// </summary>
        readonly string reports = Path.Combine(Path.GetTempPath(), "dorravan-" + Guid.NewGuid().ToString("N")) + "/", displayed = Path.GetTempFileName();
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can restore the shared static.
        /// </summary>
        readonly string oldReports = SdlDB.DefaultReportsPath;

        public WordDocumentTests(ServerFixture f)
        {
            s = f.Server;
            // Seeding runs only while SdlTaxes is empty, so the rows go in once per database even
            // though the constructor runs for every test.
            if (s.CountRows("SdlTaxes", "") == 0)
                f.Sql("INSERT INTO SdlTaxes (TaxID,Name,Percentage,IsActive) VALUES (1,'VAT',15,1)", "INSERT INTO SdlProductTypes (ProductTypeID,Name,ProductTypeType,IsActive) VALUES (3,'Halls','2',1)",
                    "INSERT INTO SdlProducts (ProductID,Name,Description,ProductTypeID,IsActive) VALUES (51,'Superior Room','Sea view',1,1),(52,'Boardroom','Seats 20',3,1)",
                    "INSERT INTO SdContacts (ContactID,FirstName,LastName,Email,IsActive) VALUES (3,'Ann','Smith','ann@example.test',1)",
                    "UPDATE SdVenues SET Name='Lakeside Lodge',CurrencySymbol='R'");
            // CSV reports are written to Custom/Temp and merged documents to Temp, and both must
            // exist before any output is made.
            Directory.CreateDirectory(reports + "Custom/Temp");
            Directory.CreateDirectory(reports + "Temp");
            // The templates are copied next to the Temp folder, so merges work from copies and the
            // originals in the build output stay untouched.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(file, reports + Path.GetFileName(file));
            Environment.SetEnvironmentVariable("ENTERPRISE_BROWSER_FILE", displayed);
            SdlDB.DefaultReportsPath = reports;
            // The reports path and Active flag are set before the new SdlCache is built. User 7
            // matches the user ID passed to the saves below.
            SdlDB.Active = true;
            new SdlCache(true);
            SdlCache.ActiveUser = new SdlUser { UserID = 7, Firstname = "Anna" };
        }

        public void Dispose()
        {
            SdlDB.DefaultReportsPath = oldReports;
            SdlCache.ActiveUser = null;
            // Deleted recursively, taking every document the test made along with the copied
            // templates.
            Directory.Delete(reports, true);
        }

        /// <summary>The venue's settings, changed by pSet, saved through the service as the setup screens save them.</summary>
        void venue(Action<SdlVenueInfo> pSet)
        {
            SdlVenueInfo v = s.GetActiveVenue();
            pSet(v);
            // Saved with user 7, and the save must succeed for the test to go on.
            Assert.True(s.SaveVenueInfo(ref v, 7));
            // The cached venue is reset so the next document reads the settings just saved.
            SdlCache.ResetVenue();
        }

        /// <summary>A transaction of 1 March 2026 as the service makes one.</summary>
        List<BrameviaTransaction> sale(string pComments = "Lunch buffet", decimal pAmount = 115m, decimal pTax = 15m, int pProductID = -1, int pPaymentTypeID = -1)
        {
            BrameviaTransaction t = s.LoadTransaction();
            // Amount and UnitPrice are equal because quantity is 1. Product and payment type
            // default to -1 unless a test passes one.
            t.Comments = pComments; t.Amount = pAmount; t.UnitPrice = pAmount; t.Quantity = 1; t.Tax1 = pTax; t.ProductID = pProductID; t.PaymentTypeID = pPaymentTypeID;
            t.DateEffective = new DateTime(2026, 3, 1);
            // A one-item list, because the document classes take lists of transactions.
            return new List<BrameviaTransaction> { t };
        }

        /// <summary>Reservation pID of Ann Smith (contact 3) in the Boardroom for the Smith party, a group of its own, put in through the service.</summary>
        BrameviaReservation stay(int pID)
        {
            // The reservation is its own group and conference reservation, since both IDs equal
            // pID. Each test passes a different pID so rows in the shared database do not clash.
            s.SetDataSet1("INSERT INTO SdReservations (ReservationID,VenueID,ContactID,ProductID,GroupName,Group_ReservationID,Conf_ReservationID,DateArrival,DateDepart,IsActive) VALUES ("
                + pID + ",1,3,52,'Smith party'," + pID + "," + pID + ",'2026-05-04','2026-05-05',1)");
            return s.LoadReservation1(pID);
        }

        /// <summary>The one file made in Temp whose name starts with pPrefix, once its text holds pText; waited for up to 10 s, as some documents are made on a thread of their own.</summary>
        string made(string pPrefix, string pText, string pExtension = ".doc")
        {
            // Up to 100 tries 100 ms apart, about 10 s. The sleep sits in the loop's step, so the
            // first check runs without waiting.
            for (int i = 0; i < 100; i++, System.Threading.Thread.Sleep(100))
            {
                // SingleOrDefault throws if two files match, so each test needs a prefix and
                // extension that only one file in Temp matches.
                string file = Directory.GetFiles(reports + "Temp", pPrefix + "*" + pExtension).SingleOrDefault();
                // .doc files are read through the Word text helper and others as plain text. An
                // IOException while the file is still being written just means the next try.
                try { if (file != null && (pExtension == ".doc" ? Text(file) : File.ReadAllText(file)).Contains(pText)) return file; }
                catch (IOException) { }
            }
            throw new FileNotFoundException(pPrefix + "*" + pExtension + " holding " + pText + " was not made");
        }

        /// <summary>A revenue projection sheet: a header row, then the row of 5 November 2026 with confirmed amounts 100 and provisional amounts 50.</summary>
        string projections()
        {
            string file = reports + "Temp/projections-" + Guid.NewGuid().ToString("N") + ".xlsx";
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Revenue");
                sheet.Cell(1, 1).Value = "Date";
                sheet.Cell(2, 1).SetValue("05/11/2026");
                // Columns 2 to 13 hold 100 and columns 14 to 25 hold 50, which is 12 confirmed and
                // 12 provisional amounts in the one data row.
                for (int c = 2; c <= 25; c++) sheet.Cell(2, c).Value = c <= 13 ? 100 : 50;
                book.SaveAs(file);
            }
            return file;
        }

        [Fact]
        public void CasualInvoiceAndProFormaInWordFillTheirRows()
        {
            // Word is chosen for both invoices and pro formas before either document is made.
            venue(v => v.InvoiceFormat = v.ProformaFormat = InvoiceFormatClass.InvWord);
            new SulWordCasualInvoiceClass(42, sale());
            new SulWordCasualProformaClass("Table 7", sale());

            string invoice = made("CasualInvoice_42_", "Invoice 42");
            // TR_Hd holds the header row. The empty field between Date and Description appears as
            // two tabs.
            Assert.Equal("Date\t\tDescription\tVAT\tAmount\t", AtBookmark(invoice, "TR_Hd"));
            // The first charge row shows tax and amount with two decimals: 15 as 15.00 and 115 as
            // 115.00.
            Assert.StartsWith(new DateTime(2026, 3, 1).ToShortDateString() + "\t\tLunch buffet\t15.00\t115.00", AtBookmark(invoice, "TR_001"));
            // The pro forma is named after its table text rather than an invoice number.
            Assert.Contains("Lunch buffet\t15.00\t115.00", AtBookmark(made("CasualProforma_Table 7_", "Lunch"), "TR_001"));
        }

        [Fact]
        public void GuestInvoiceAndProFormaFillTheChargeRowsOfTheStay()
        {
            venue(v => v.InvoiceFormat = v.ProformaFormat = InvoiceConsts.WORD);
            BrameviaReservation res = stay(501);
            foreach (BrameviaTransaction t in sale("Room 12", 1150m, 150m, 51).Concat(sale("Cash", -500m, 0m, -1, 1)))
            {
                // A foreach variable cannot be passed by ref, so each transaction is copied to a
                // local first.
                BrameviaTransaction line = t;
                line.ReservationID = res.ReservationID;
                // A room charge of 1150 with 150 tax and a cash payment of -500 are both saved
                // against the reservation.
                Assert.True(s.SaveNewTransaction(ref line, -1, -1, line.ProductID, -1, false, 7));
            }
            // The folio is reloaded from the server, so the invoice gets the saved transactions.
            List<BrameviaTransaction> folio = s.LoadTransactions(null, "ReservationID=" + res.ReservationID);
            new SulWordInvoiceClass(77, false, false, res, 3, null, folio, null, InvoiceTypeConsts.FOR_GUEST, false, false);
            // With -1 as the number and the second argument true, this call is expected to write
            // the ProFormaGuest document checked below.
            new SulWordInvoiceClass(-1, true, false, res, 3, null, folio, null, InvoiceTypeConsts.FOR_GUEST, false, false);

            string invoice = made("InvoiceGuest_" + res.ReservationID + "_", "Room 12");
            Assert.Contains("Invoice 77", Text(invoice));
            Assert.Contains("Ann Smith", Text(invoice));
            // The invoice carries the group name given in stay.
            Assert.Contains("Group Smith party", Text(invoice));
            string rows = AtBookmark(invoice, "TR_001");
            Assert.Contains("Room 12\t150.00\t1150.00", rows);
            // The payment line is not among the charge rows.
            Assert.DoesNotContain("Cash", rows);
            Assert.Contains("Room 12", AtBookmark(made("ProFormaGuest_" + res.ReservationID + "_", "Room 12"), "TR_001"));
        }

        [Fact]
        public void AccountInvoiceWithoutAStayIsMergedInWord()
        {
            venue(v => v.InvoiceFormat = InvoiceConsts.WORD);
            // Account 30 is inserted only when missing, so a database already holding it does not
            // hit a duplicate key.
            if (s.CountRows("SdAccounts", "WHERE AccountID=30") == 0) s.SetDataSet1("INSERT INTO SdAccounts (AccountID,Name,IsActive) VALUES (30,'Hill Travel',1)");
            // No reservation is passed; the account and FOR_ACCOUNT make it an account invoice.
            new SulWordInvoiceClass(78, false, false, null, 3, s.LoadAccount(30), sale("Boardroom hire", 1500m, 195m, 52), null, InvoiceTypeConsts.FOR_ACCOUNT, false, false);
            Assert.Contains("Boardroom hire", Text(made("InvoiceAccount_", "Boardroom hire")));
        }

        [Fact]
        public void ReceiptIsMergedFromThePaymentWithItsNumber()
        {
            BrameviaTransaction pay = sale("Card payment", -300m, 0m, -1, 1)[0];
            pay.TransactionID = 88; pay.AccountID = -1;
            // The receipt row ties number 1234 to transaction 88, the ID given to the payment
            // above.
            s.SetDataSet1("INSERT INTO SdReceipts (ReceiptID,TransactionID) VALUES (1234,88)");
            new SulWordPaymentReceiptClass(pay, false, false, s.LoadContact(3));

            string receipt = Text(made("PaymentReceipt_3_", "1234"));
            Assert.Contains("Receipt 1234", receipt);
            // The minus sign comes before the venue's currency symbol R that the constructor
            // seeded.
            Assert.Contains("Amount -R300.00", receipt);
            Assert.Contains("For -Card payment", receipt);
        }

        [Fact]
        public void ConferenceQuotationListsTheVenuesWithTheirCharges()
        {
            BrameviaReservation conf = stay(900);
            BrameviaReservation hall = s.LoadReservation();
            // The hall booking is built in memory and never saved; product 52 is the Boardroom.
            hall.ProductID = 52; hall.Adults = 20; hall.DateArrival = new DateTime(2026, 5, 4);
            new SulConferenceReports("Conference.doc", SulConferenceReports.ConfReports.confEnquiry, conf, new[] { hall }, null, sale("Boardroom hire", 1500m, 195m, 52));

            string doc = made("Conference_900_", "Venue Hire");
            Assert.Contains("Venue Hire | " + hall.DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1500.00 ", AtBookmark(doc, "ven"));
            // The total shows the 1500 hire without its 195 tax.
            Assert.Equal("Total Due | R  | 1500.00 ", AtBookmark(doc, "tot"));
        }

        [Fact]
        public void ConferenceQuotationShowsEachBookingOfOneVenueWithItsOwnCharge()
        {
            BrameviaReservation conf = stay(910);
            // Two Boardroom bookings with IDs 914 and 915, on consecutive days.
            BrameviaReservation[] halls = new[] { 4, 5 }.Select(d => { BrameviaReservation h = s.LoadReservation(); h.ReservationID = 910 + d; h.ProductID = 52; h.Adults = 20; h.DateArrival = new DateTime(2026, 5, d); return h; }).ToArray();
            List<BrameviaTransaction> trans = sale("Boardroom hire", 1500m, 195m, 52).Concat(sale("Boardroom hire", 1000m, 130m, 52)).ToList();
            // Each charge is tied to its own booking by OriginalReservationID and date, so each
            // line shows 1500 or 1000 rather than a combined amount.
            for (int i = 0; i < 2; i++) { trans[i].OriginalReservationID = halls[i].ReservationID; trans[i].DateEffective = halls[i].DateArrival; }
            new SulConferenceReports("Conference.doc", SulConferenceReports.ConfReports.confEnquiry, conf, halls, null, trans);

            string doc = made("Conference_910_", "Venue Hire");
            Assert.Contains(halls[0].DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1500.00 ", Text(doc));
            Assert.Contains(halls[1].DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1000.00 ", Text(doc));
            // 1500 + 1000 gives the 2500 total.
            Assert.Equal("Total Due | R  | 2500.00 ", AtBookmark(doc, "tot"));
        }

        [Fact]
        public void ConferenceQuotationThroughTheWordApplicationShowsEachBookingOfOneVenueWithItsOwnCharge()
        {
            BrameviaReservation conf = stay(920);
            BrameviaReservation[] halls = new[] { 4, 5 }.Select(d => { BrameviaReservation h = s.LoadReservation(); h.ReservationID = 920 + d; h.ProductID = 52; h.Adults = 20; h.DateArrival = new DateTime(2026, 5, d); return h; }).ToArray();
            List<BrameviaTransaction> trans = sale("Boardroom hire", 1500m, 195m, 52).Concat(sale("Boardroom hire", 1000m, 130m, 52)).ToList();
            for (int i = 0; i < 2; i++) { trans[i].OriginalReservationID = halls[i].ReservationID; trans[i].DateEffective = halls[i].DateArrival; }
            // Word's Open takes ref object arguments, so the path and Type.Missing are held as
            // objects.
            object doc = reports + "Temp/Conference_920.doc", m = Type.Missing;
            // The template is copied into Temp and the copy is filled, not the template.
            File.Copy(reports + "Conference.doc", (string)doc);
            var word = new Microsoft.Office.Interop.Word.ApplicationClass();
            word.Documents.Open(ref doc, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            // The bookmarks are filled directly from the layout the server builds for these
            // transactions, skipping SulConferenceReports.
            new BookmarkClass().LoadConferenceBookMarks((Microsoft.Office.Interop.Word.Application)word, s.LoadTransactionLayout(TransactionViewConsts.TaxInvoice, conf, trans, HTMLDocType.WebConfirmation, true).Transactions,
                halls, SulConferenceReports.ConfReports.confEnquiry, null, s.GetActiveVenue(), null, conf);
            word.Visible = true;

            Assert.Contains(halls[0].DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1500.00 ", Text((string)doc));
            Assert.Contains(halls[1].DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1000.00 ", Text((string)doc));
            Assert.Equal("Total Due | R  | 2500.00 ", AtBookmark((string)doc, "tot"));
        }

        [Fact]
        public void Version6CasualInvoiceAndThePosPdfCopyFillTheTemplate()
        {
            // Template 6 must be chosen as well as the version 6 format.
            venue(v => { v.InvoiceFormat = InvoiceFormatClass.InvVer6Word; v.WordInvoiceTemplate = 6; });
            new SulWordCasualInvoiceClass(42, sale("Superior Room", 1150m, 150m, 51), true, "12", "Sit Down: Table 4");

            string doc = made("Template6_-1_", "Superior Room");
            // The unit price is shown without tax, 1150 - 150 = 1000, and the total with it.
            Assert.Contains("01/03/2026 | Superior Room | 1 | R1,000.00 | R1,150.00 | ", Text(doc));
            Assert.Contains("Reference : -1 Room : 12", Text(doc));
            // Deleted so that made below finds only the PDF save's document under the same prefix.
            File.Delete(doc);
            SulWordCasualInvoiceClass.SaveCasualInvoicePDF(-1, 42, sale(), 5, "Sale : Cash", false, "Thank you", "");
            Assert.Contains("Invoice No. : 42 Sale : Cash", Text(made("Template6_-1_", "Thank you")));
        }

        [Fact]
        public void Version6InvoiceLineOfNoQuantityIsWrittenWithItsAmount()
        {
            venue(v => { v.InvoiceFormat = InvoiceFormatClass.InvVer6Word; v.WordInvoiceTemplate = 6; });
            List<BrameviaTransaction> trans = sale("Corkage", 50m, 0m, 52);
            trans[0].Quantity = 0;
            new SulWordCasualInvoiceClass(42, trans, true, "12", "Sit Down: Table 4");
            // A line of quantity 0 still shows 50 as both unit price and total.
            Assert.Contains("01/03/2026 | Corkage | 0 | R50.00 | R50.00 | ", Text(made("Template6_-1_", "Corkage")));
        }

        [Fact]
        public void Version6InvoiceOfOnePageKeepsItsBankingDetails()
        {
            venue(v => { v.InvoiceFormat = InvoiceFormatClass.InvVer6Word; v.WordInvoiceTemplate = 6; v.InvoiceBanking = true; v.BankName = "First Bank"; });
            try { new SulWordCasualInvoiceClass(stay(504).ReservationID, 44, sale("Superior Room", 1150m, 150m, 51)); }
            finally { venue(v => v.InvoiceBanking = false); }
            // The document is named after the contact and reservation 504.
            Assert.Contains("Bank Name :\tFirst Bank", Text(made("Ann Smith_504_", "Superior Room")));
        }

        [Fact]
        public void HtmlInvoicesAreTaxInvoicesWrittenAndShown()
        {
            venue(v => { v.InvoiceFormat = InvoiceFormatClass.InvNewHTML; v.InvoiceHeader = "TAX INVOICE"; });
            new SulWordCasualInvoiceClass(42, sale("Lunch buffet", 115m, 15m, 20));
            // An empty prefix with the .html extension finds the one HTML file in Temp.
            string html = made("", "Lunch buffet", ".html");
            Assert.Contains("TAX INVOICE", File.ReadAllText(html));
            // Waits up to 5 s for the browser file to receive the shown document's path.
            for (int i = 0; i < 50 && new FileInfo(displayed).Length == 0; i++) System.Threading.Thread.Sleep(100);
            Assert.EndsWith(".html", File.ReadAllLines(displayed).Last().Trim());
            // Deleted so later tests searching for .html files find only their own.
            File.Delete(html);
        }

        [Fact]
        public void HtmlInvoiceSummarisingPackagesKeepsTheDescriptionOfAChargeWithoutPackageDetails()
        {
            venue(v => { v.InvoiceFormat = InvoiceFormatClass.InvNewHTML; v.InvoicePackage = v.InvoiceSummarisePackages = true; });
            List<BrameviaTransaction> trans = sale("Dinner for two", 230m, 30m, 20);
            // A package ID of 0 gives a charge with no package details.
            trans[0].PackageID = 0;
            try { new SulWordCasualInvoiceClass(stay(503).ReservationID, 43, trans); }
            finally { venue(v => v.InvoicePackage = v.InvoiceSummarisePackages = false); }
            // With summarised packages, the charge still shows its own description in its cell.
            Assert.Contains("<td width=30% valign=middle><small>Dinner for two</small></td>", File.ReadAllText(made("", "Dinner for two", ".html")));
        }

        [Fact]
        public void HtmlReportColoursTheTextOfARowGivenAFontColour()
        {
            // The format type is static, so it is put back to CSV in finally for the other report
            // tests.
            SulHTMLApplication.mReportFormatType = ReportFormatTypes.HTML;
            try
            {
                var report = new SulHTMLApplication("Arrears");
                report.setCellValue(1, 1, "Hill Travel");
                report.setRowFontColor(1, System.Drawing.Color.Red);
                report.showExcel();
            }
            finally { SulHTMLApplication.mReportFormatType = ReportFormatTypes.CSV; }
            string html = File.ReadAllText(made("Arrears", "Hill Travel", ".html"));
            Assert.Contains("color: Red;", html);
            // The colour goes to the text only, not to the row's background.
            Assert.DoesNotContain("background-color: Red;", html);
        }

        [Fact]
        public void PdfInvoiceIsWrittenInTempUnderItsOwnName()
        {
            venue(v => v.InvoiceFormat = InvoiceFormatClass.InvPDF);
            Dialogs.Run(() => new SulWordCasualInvoiceClass(42, sale()));
            // A PDF file begins with the text %PDF.
            Assert.StartsWith("%PDF", File.ReadAllText(made("", "%PDF", ".pdf")));
        }

        [Fact]
        public void ReportWriterMakesAWorkbookOrACsvFile()
        {
            string name = "Occupancy " + Guid.NewGuid().ToString("N").Substring(0, 6);
            SulExcelApplication1.mReportFormatType = ReportFormatTypes.Excel;
            var report = new SulExcelApplication1(name);
            report.setCellValue(1, 1, "Room");
            report.setCellValue(2, 1, "12");
            report.setCellValue(2, 2, "3");
            report.setCellValue(3, 2, "4");
            report.setCellSumFormula(4, 2, 2, 2, 3, 2);
            report.mergeAndCenter(1, 1, 1, 2);
            report.showExcel();
            // The workbook is written under the system temp folder's Excel folder, named after the
            // report.
            string xlsx = Path.Combine(Path.GetTempPath(), "Excel", name + ".xlsx");
            using (var book = new XLWorkbook(xlsx))
            {
                var sheet = book.Worksheet(name);
                Assert.Equal("12", sheet.Cell(2, 1).GetString());
                // The sum formula over rows 2 and 3 of column 2 gives 3 + 4 = 7.
                Assert.Equal(7, sheet.Cell(4, 2).GetValue<int>());
                Assert.True(sheet.Range("A1:B1").IsMerged());
            }
            File.Delete(xlsx);

            SulExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            report = new SulExcelApplication1("Arrivals");
            report.setCellValue(1, 1, "Guest");
            report.setCellValue(1, 2, "Room");
            report.setCellValue(3, 1, "Ann Smith");
            report.setCellValue(3, 2, "12");
            // Showing a CSV tries to open it, and the failure is caught because nothing here opens
            // .csv files.
            try { report.showExcel(); }
            catch (System.ComponentModel.Win32Exception) { } // no program here opens a .csv
            // Row 2 was never written, so it becomes an empty line between the two written rows.
            Assert.Equal(new[] { "Guest,Room", "", "Ann Smith,12" }, File.ReadAllLines(Directory.GetFiles(reports + "Custom/Temp", "Arrivals_*.csv").Single()));
            SulExcelApplication1.mReportFormatType = ReportFormatTypes.MSExcel;
        }

        [Fact]
        public void CsvReportQuotesAValueHoldingAComma()
        {
            SulExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            var report = new SulExcelApplication1("Guests");
            report.setCellValue(1, 1, "Smith, Ann");
            report.setCellValue(1, 2, "12");
            try { report.showExcel(); }
            catch (System.ComponentModel.Win32Exception) { } // no program here opens a .csv
            finally { SulExcelApplication1.mReportFormatType = ReportFormatTypes.MSExcel; }
            // A value holding a comma is wrapped in double quotes so it stays one field.
            Assert.Equal(new[] { "\"Smith, Ann\",12" }, File.ReadAllLines(Directory.GetFiles(reports + "Custom/Temp", "Guests_*.csv").Single()));
        }

        [Fact]
        public void CsvReportWritesACellWithoutAValueAsAnEmptyField()
        {
            SulExcelApplication1.mReportFormatType = ReportFormatTypes.CSV;
            var report = new SulExcelApplication1("Contacts");
            report.setCellValue(1, 1, "Ann Smith");
            report.setCellValue(1, 2, null);
            report.setCellValue(1, 3, "12");
            try { report.showExcel(); }
            catch (System.ComponentModel.Win32Exception) { } // no program here opens a .csv
            finally { SulExcelApplication1.mReportFormatType = ReportFormatTypes.MSExcel; }
            // A null cell becomes an empty field between its neighbours' commas.
            Assert.Equal(new[] { "Ann Smith,,12" }, File.ReadAllLines(Directory.GetFiles(reports + "Custom/Temp", "Contacts_*.csv").Single()));
        }

        [Fact]
        public void RevenueProjectionsImportedTwiceAreBothKept()
        {
            string file = projections();
            int before = s.CountRows("SdlRevenue", "");
            using (new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                new global::DorraVan.ClosedXML("Import").ImportRevenueProjections(file);
                new global::DorraVan.ClosedXML("Import").ImportRevenueProjections(file);
            }
            // The sheet has one data row, so each of the two imports adds one row, and the second
            // import does not replace the first.
            Assert.Equal(before + 2, s.CountRows("SdlRevenue", ""));
        }

        [Fact]
        public void RevenueProjectionsImportedTwiceThroughExcelAreBothKept()
        {
            string file = projections();
            int before = s.CountRows("SdlRevenue", "");
            using (new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                new SulExcelApplication1("Import").ImportRevenueProjections(file);
                new SulExcelApplication1("Import").ImportRevenueProjections(file);
            }
            Assert.Equal(before + 2, s.CountRows("SdlRevenue", ""));
        }

        [Fact]
        public void ContactImportOfAFileThatCannotBeOpenedSaysSo()
        {
            string name = "Contacts " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var d = new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                // contacts.xlsx is never created, so opening it fails and the import's message is
                // recorded.
                new SulExcelApplication1(name).ImportContacts(reports + "Temp/contacts.xlsx");
                Assert.Contains("There was a problem opening the document", d.Texts);
            }
            // The workbook named after the report is removed afterwards.
            File.Delete(Path.Combine(Path.GetTempPath(), "Excel", name + ".xlsx"));
        }

        [Fact]
        public void AccountAndProductImportsOfAFileThatCannotBeOpenedSaySo()
        {
            string name = "Accounts " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var d = new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                new SulExcelApplication1(name).ImportCompanies(reports + "Temp/accounts.xlsx");
                new SulExcelApplication1(name).ImportProducts(reports + "Temp/products.xlsx");
                // Each import reports the failure once, so the message appears exactly twice.
                Assert.Equal(2, d.Texts.Count(t => t == "There was a problem opening the document"));
            }
            File.Delete(Path.Combine(Path.GetTempPath(), "Excel", name + ".xlsx"));
        }
    }
}
