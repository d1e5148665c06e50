using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DorraVan;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Xunit;
using static Enterprise.Tests.DorraVan.DocumentServer;

namespace Enterprise.Tests.DorraVan
{
    /// <summary>HTML documents, shown in the browser, and the Excel, HTML and CSV reports.</summary>
    public class ReportTests : IDisposable
    {
        readonly DocumentServer server = new DocumentServer();

        public void Dispose() { server.Dispose(); }

        [Fact]
        public void HtmlInvoicesAreWrittenAndShown()
        {
            server.Venue.InvoiceFormat = InvoiceFormatClass.InvNewHTML;
            server.Venue.InvoiceHeader = "TAX INVOICE";
            server.Layout(Line("Lunch buffet", 115m, 15m));
            var sale = Blank<BrameviaTransaction>();
            new SulWordCasualInvoiceClass(42, new System.Collections.Generic.List<BrameviaTransaction> { sale });
            var html = server.Made("", "Lunch buffet", ".html");
            Assert.Contains("TAX INVOICE", File.ReadAllText(html));
            Assert.EndsWith(".html", server.Displayed());
        }

        [Fact]
        public void ReservationInvoiceInHtmlIsATaxInvoiceUnlessACashSale()
        {
            server.Venue.InvoiceFormat = InvoiceConsts.HTML;
            server.Venue.InvoiceHeader = "TAX INVOICE";
            server.Layout(Line("Superior Room", 1150m, 150m));
            string asked = null;
            server.Answers["CountRows"] = a => { asked = (string)a[1]; return 0; };
            var res = Blank<BrameviaReservation>();
            res.ReservationID = 501;
            new SulWordInvoiceClass(77, false, false, res, 3, null, new System.Collections.Generic.List<BrameviaTransaction>(), null, InvoiceTypeConsts.FOR_GUEST, false, false);

            Assert.Contains("TAX INVOICE", File.ReadAllText(server.Made("", "Superior Room", ".html")));
            Assert.Equal("WHERE InvoiceID = 77 AND ReservationID IS NULL AND AccountID IS NULL", asked);
        }
    }
}
