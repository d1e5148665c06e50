/*
 * Drives RES screens against the database to check that quotations and invoices are generated into
 * Reports/Temp under the test binaries. The constructor points SdlDB.DefaultReportsPath at
 * Reports, clears Temp and routes ENTERPRISE_BROWSER_FILE to a temporary file. Made waits for a
 * file that matches a pattern, and Dispose resets the venue formats that the tests change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using Xunit;
using static Enterprise.Tests.RES.RealRes;

namespace Enterprise.Tests.RES
{
    /// <summary>RES documents: templates in Reports beside the tests, files made in its Temp.</summary>
    [Collection("RES window")]
    public class DocumentPathTests : IDisposable
    {
        readonly RealRes r;
        readonly string temp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Temp"), shown = Path.GetTempFileName();

        public DocumentPathTests(ResWindow w)
        {
            r = new RealRes(w);
            SdlDB.DefaultReportsPath = Path.GetDirectoryName(temp);
            // Emptying Temp first means Made can only find files that this test produced.
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            Environment.SetEnvironmentVariable("ENTERPRISE_BROWSER_FILE", shown);
        }

        public void Dispose()
        {
            r.Sql("UPDATE SdVenues SET InvoiceFormat=0,QuotationFormat=0");
            r.Dispose();
        }

        string Made(string pName)
        {
            // Tries up to 99 times at 100 ms for a matching file, then sleeps 500 ms so the writer
            // can finish. The [0] index throws if nothing appeared and takes the first match if
            // there are several.
            for (int i = 0; i < 99 && !(Directory.Exists(temp) && Directory.GetFiles(temp, pName).Length > 0); i++) Thread.Sleep(100);
            Thread.Sleep(500);
            return Directory.GetFiles(temp, pName)[0];
        }

        static string Word(string pDoc)
        {
            return WordprocessingDocument.Open(pDoc, false).MainDocumentPart.Document.InnerText;
        }

        /// <summary>
        /// Sets the venue's InvoiceFormat and saves a 250 charge on reservation 500. It then opens
        /// that reservation's transaction screen and clicks its invoice button. The format decides
        /// which kind of file pName must match, for example "*.html" for format 3.
        /// </summary>
        string Invoice(int pFormat, string pName)
        {
            r.Sql("UPDATE SdVenues SET InvoiceFormat=@F", "@F", pFormat);
            var t = r.S.LoadTransaction();
            t.ReservationID = 500; t.ProductID = 31; t.Amount = 250;
            r.S.SaveNewTransaction(ref t, -1, -1, 31, -1, false, 7);
            var f = new SuhTransSkin1(500);
            f.Show();
            Click(f, "InvoiceButton");
            return Made(pName);
        }

        [Fact]
        public void QuotationIsMadeFromItsTemplate()
        {
            r.Sql("UPDATE SdVenues SET QuotationFormat=1");
            // A quote for contact 100 with one product, arriving in five days for one night;
            // QuoteID -1 is passed in and SaveQuote sets the real id through ref.
            var q = new BrameviaQuote { QuoteID = -1, ContactID = 100, RateNameID = 1, DateArrival = DateTime.Today.AddDays(5), DateDeparture = DateTime.Today.AddDays(6),
                AccProducts = new List<BrameviaQuoteProduct> { new BrameviaQuoteProduct { ProductID = 21 } } };
            r.S.SaveQuote(ref q, 7);
            var s = new SuhQuote(q.QuoteID);
            s.Show();
            Click(s, "PrintButton");
            string doc = Made("QuoteGuest_" + q.QuoteID + "_*.doc");
            Assert.Matches("Quotation " + q.QuoteID + ".*Ann Smith.*Suite 1", Word(doc));
            // The TR_001 bookmark holds the product line, which is expected to show the product
            // text between tabs and the amounts 234.78 and 1800.00.
            string line = Support.Word.AtBookmark(doc, "TR_001");
            Assert.Contains("\t\tSuite 1\t", line);   // described by its product
            Assert.Matches("234.78\t.*1800.00", line);
        }

        [Fact]
        public void HtmlInvoiceIsShownWithTheStaysOwnDates()
        {
            var o = r.S.LoadReservation();
            o.ProductID = 12; o.GroupReservationFolio = 0;
            r.S.SaveReservation(ref o, 7);
            string page = Invoice(3, "*.html");
            Assert.Contains(DateTime.Today.AddDays(1).ToString("dddd dd MMMM yyyy"), File.ReadAllText(page));
            // The pause gives the display step time to append to the ENTERPRISE_BROWSER_FILE file,
            // whose content must end with a tab, the page path and a newline.
            Thread.Sleep(2000);
            Assert.EndsWith("\t" + page + "\n", File.ReadAllText(shown));
        }
    }
}
