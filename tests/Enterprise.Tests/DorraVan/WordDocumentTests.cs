using System;
using System.Collections.Generic;
using System.IO;
using DorraVan;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using Xunit;
using Enterprise.Tests.Support;
using static Enterprise.Tests.Support.DocumentServer;

namespace Enterprise.Tests.DorraVan
{
    /// <summary>Word documents: each job merges its template from Reports into a Temp copy that holds the data.</summary>
    public class WordDocumentTests : IDisposable
    {
        readonly DocumentServer server = new DocumentServer();

        public void Dispose() { server.Dispose(); }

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

            var invoice = server.Made("CasualInvoice_42_", "Invoice 42");
            Assert.Contains("Invoice 42", Text(invoice));
            Assert.Equal("Date\t\tDescription\tVAT\tAmount\t", AtBookmark(invoice, "TR_Hd"));
            Assert.StartsWith(new DateTime(2026, 3, 1).ToShortDateString() + "\t\tLunch buffet\t15.00\t115.00", AtBookmark(invoice, "TR_001"));
            var proForma = server.Made("CasualProforma_Table 7_", "Lunch");
            Assert.Contains("Lunch buffet\t15.00\t115.00", AtBookmark(proForma, "TR_001"));
        }
    
        static BrameviaReservation Booking()
        {
            var r = Blank<BrameviaReservation>();
            r.ReservationID = 501; r.ContactID = 3; r.GroupName = "Smith party"; r.ProductID = 2;
            return r;
        }

        SdlContact Guest(string pEmail = "")
        {
            var c = Blank<SdlContact>();
            c.ContactID = 3; c.Firstname = "Ann"; c.Lastname = "Smith"; c.EmailAddress = pEmail;
            server.Answers["LoadContact"] = a => (int)a[0] == 3 ? c : Blank<SdlContact>();
            return c;
        }

        [Fact]
        public void GuestInvoiceAndProFormaFillTheChargeRows()
        {
            server.Venue.InvoiceFormat = server.Venue.ProformaFormat = InvoiceConsts.WORD;
            Guest();
            server.Layout(Line("Room 12", 1150m, 150m), Line("Cash", -500m, 0m, 0, 1));
            new SulWordInvoiceClass(77, false, false, Booking(), 3, null, Sale(), null, InvoiceTypeConsts.FOR_GUEST, false, false);
            new SulWordInvoiceClass(-1, true, false, Booking(), 3, null, Sale(), null, InvoiceTypeConsts.FOR_GUEST, false, false);

            var invoice = server.Made("InvoiceGuest_501_", "Room 12");
            Assert.Contains("Invoice 77", Text(invoice));
            Assert.Contains("Guest Smith party", Text(invoice));
            var rows = AtBookmark(invoice, "TR_001");
            Assert.Contains("Room 12\t150.00\t1150.00", rows);
            Assert.DoesNotContain("Cash", rows);
            Assert.Contains("Room 12", AtBookmark(server.Made("ProFormaGuest_501_", "Room 12"), "TR_001"));
        }

        [Fact]
        public void StatementListsTheDebtorsInvoicesWithTheRunningBalance()
        {
            var acc = Blank<SdlAccount>();
            acc.accountID = 9; acc.name = "Acme Travel";
            var debtor = Blank<BrameviaDebtor>();
            debtor.AccountID = 9;
            debtor.DebtorInvoices.Add(new DebtorInvoice { mInvoiceID = 31, mDate = DateTime.Today, mTotal = 400m, balance = 400m, mDescription = "Conference" });
            debtor.DebtorInvoices.Add(new DebtorInvoice { mInvoiceID = 32, mDate = DateTime.Today, mTotal = 250m, balance = 250m, mDescription = "Dinner" });
            new SulWordStatementClass(acc, debtor, Guest(), true, false, SulWordStatementClass.StatementType.All);

            var statement = server.Made("Statement_9_", "Acme");
            Assert.Contains("Statement Acme Travel", Text(statement));
            var details = AtBookmark(statement, "Details");
            Assert.Contains("31      \tConference\t400.00\t400.00", details);
            Assert.Contains("32      \tDinner\t250.00\t650.00", details);
        }

        [Fact]
        public void ReceiptIsMergedFromThePayment()
        {
            var pay = Blank<BrameviaTransaction>();
            pay.TransactionID = 88; pay.Amount = -300m; pay.Comments = "Card payment"; pay.AccountID = -1;
            server.Answers["GetReceiptID"] = a => 1234;
            new SulWordPaymentReceiptClass(pay, false, false, Guest("ann@example.test"));

            var receipt = Text(server.Made("PaymentReceipt_3_", "1234"));
            Assert.Contains("Receipt 1234", receipt);
            Assert.Contains("Amount -R300.00", receipt);
            Assert.Contains("For -Card payment", receipt);
        }
    
        [Fact]
        public void QuotationForAGuestUsesTheGuestTemplate()
        {
            server.Venue.QuotationFormat = InvoiceConsts.WORD;
            Guest();
            server.Layout(Line("Superior Room", 2300m, 300m));
            var quote = Blank<BrameviaQuote>();
            quote.QuoteID = 61; quote.ContactID = 3; quote.BookedByContactID = -1; quote.GroupName = "Smith wedding";
            new SulWordApplication(quote, true, false);

            var doc = server.Made("QuoteGuest_61_", "Smith wedding");
            Assert.Contains("Superior Room\tR300.00\tR2300.00", AtBookmark(doc, "TR_001"));
        }

        [Fact]
        public void PurchaseOrderFillsItsLinesAndTotals()
        {
            server.Rows("SdlPurchaseOrderHeader", new object[] { 5, 15m, DateTime.Today, 0m, false, 9, 100m, false, "INT-7" });
            server.Rows("SdlPurchaseOrderDetail", new object[] { 1, "", 2m, 230m, false }, new object[] { 2, "Deliver by noon", 1m, 115m, false });
            new PurchaseOrderWordClass("PO/12", false, false);

            var order = server.Made("PurchaseOrder_PO-12_", "Superior Room");
            Assert.Contains("Order PO/12", Text(order));
            var lines = Text(order).Split('\n');
            Assert.Contains("Superior Room | Sea view | 2 | R30.00 | R230.00", lines);
            Assert.Contains(" |  ** Deliver by noon |  |  | ", lines);
            Assert.Contains(" |  | Total | R460.00", lines);
        }

        [Fact]
        public void ConferenceQuotationListsTheVenuesWithTheirCharges()
        {
            var conf = Booking();
            conf.ConfResID = 900;
            var hall = Blank<BrameviaReservation>();
            hall.ProductID = 2; hall.Adults = 20; hall.DateArrival = new DateTime(2026, 5, 4);
            server.Layout(Line("Boardroom hire", 1500m, 195m, 2));
            server.Answers["GetGroupReservations"] = a => new List<BrameviaReservation> { conf };
            new SulConferenceReports("Conference.doc", SulConferenceReports.ConfReports.confEnquiry, conf, new[] { hall }, null, Sale());

            var doc = server.Made("Conference_900_", "Venue Hire");
            Assert.Contains("Venue Hire | " + hall.DateArrival.ToShortDateString() + " - Boardroom  | 20  | R  | R1500.00 ", AtBookmark(doc, "ven"));
            Assert.Equal("Total Due | R  | 1500.00 ", AtBookmark(doc, "tot"));
        }

        [Fact]
        public void Version6CasualInvoiceAndThePosPdfCopyFillTheTemplate()
        {
            server.Venue.InvoiceFormat = InvoiceFormatClass.InvVer6Word;
            server.Venue.WordInvoiceTemplate = 6;
            server.Layout(Line("Superior Room", 1150m, 150m));
            new SulWordCasualInvoiceClass(42, Sale(), true, "12", "Sit Down: Table 4");

            var doc = server.Made("Template6_0_", "Superior Room");
            Assert.Contains("01/03/2026 | Superior Room | 1 | R1,000.00 | R1,150.00 | ", Text(doc));
            Assert.Contains("Reference : 0 Room : 12", Text(doc));
            File.Delete(doc);

            string pdf = SulWordCasualInvoiceClass.SaveCasualInvoicePDF(-1, 42, Sale(), 5, "Sale : Cash", false, "Thank you", "");
            var copy = server.Made("Template6_0_", "Thank you");
            Assert.Contains("Invoice No. : 42 Sale : Cash", Text(copy));
            Assert.True(pdf == "" || File.Exists(pdf), "the PDF is made where LibreOffice is installed");
        }
    }
}
