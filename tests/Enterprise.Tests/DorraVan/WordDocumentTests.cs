using System;
using System.Collections.Generic;
using System.IO;
using DorraVan;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using Xunit;
using static Enterprise.Tests.DorraVan.DocumentServer;

namespace Enterprise.Tests.DorraVan
{
    /// <summary>Word documents: each job merges its template from Reports into a Temp copy that holds the data.</summary>
    public class WordDocumentTests
    {
        readonly DocumentServer server = new DocumentServer();

        static List<BrameviaTransaction> Sale()
        {
            var t = Blank<BrameviaTransaction>();
            t.Comments = "Lunch buffet"; t.Amount = 115m; t.Tax1 = 15m; t.DateEffective = new DateTime(2026, 3, 1);
            return new List<BrameviaTransaction> { t };
        }

        [Fact]
        public void CasualInvoiceAndProFormaInWordFillTheirRows()
        {
            server.Venue.InvoiceFormat = InvoiceFormatClass.InvWord;
            server.Venue.ProformaFormat = InvoiceFormatClass.InvWord;
            new SulWordCasualInvoiceClass(42, Sale());
            new SulWordCasualProformaClass("Table 7", Sale());

            var invoice = server.Made("CasualInvoice_42_");
            Assert.Contains("Invoice 42", Text(invoice));
            Assert.Equal("Date\t\tDescription\t\tAmount\t", AtBookmark(invoice, "TR_Hd"));
            Assert.StartsWith(new DateTime(2026, 3, 1).ToShortDateString() + "\t\tLunch buffet\t15.00\t115.00", AtBookmark(invoice, "TR_001"));
            var proForma = server.Made("CasualProforma_Table 7_");
            Assert.Contains("Lunch buffet\t15.00\t115.00", AtBookmark(proForma, "TR_001"));
        }
    }
}
