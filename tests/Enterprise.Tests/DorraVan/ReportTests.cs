using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DorraVan;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Xunit;
using Enterprise.Tests.Support;
using static Enterprise.Tests.Support.DocumentServer;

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
    
        [Fact]
        public void ExcelReportKeepsItsCellsFormulasAndProtection()
        {
            server.Venue.ProtectReports = true;
            var report = new global::DorraVan.ClosedXML("Cash Up 3/2026");
            report.setCellValue(1, 1, "Cashier");
            report.setCellValue(2, 1, "Ann");
            report.setCellValue(2, 2, 150.5m);
            report.setCellValue(3, 2, 49.5m);
            report.setCellSumFormula(4, 2, 2, 2, 3, 2);
            report.setRowFontBold(1);
            string path = report.SaveExcel();

            using (var book = new XLWorkbook(path))
            {
                var sheet = book.Worksheet(1);
                Assert.Equal("Cash Up 3-2026", sheet.Name);
                Assert.Equal("Ann", sheet.Cell(2, 1).GetString());
                Assert.Equal(200m, sheet.Cell(4, 2).GetValue<decimal>());
                Assert.True(sheet.Row(1).Style.Font.Bold);
                Assert.True(sheet.Protection.IsProtected);
            }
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
            string xlsx = Path.Combine(Path.GetTempPath(), "Excel", name + ".xlsx");
            using (var book = new XLWorkbook(xlsx))
            {
                var sheet = book.Worksheet(name);
                Assert.Equal("12", sheet.Cell(2, 1).GetString());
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
            try { report.showExcel(); }
            catch (System.ComponentModel.Win32Exception) { } // no program here opens a .csv
            Assert.Equal(new[] { "Guest,Room", "", "Ann Smith,12" },
                File.ReadAllLines(Directory.GetFiles(server.Reports + "Custom/Temp", "Arrivals_*.csv").Single()));
            SulExcelApplication1.mReportFormatType = ReportFormatTypes.MSExcel;
        }
    }
}
