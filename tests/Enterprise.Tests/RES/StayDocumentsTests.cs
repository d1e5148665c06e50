/*
 * Tests folio 500's documents: merging a Word template and mailing it, sending an eGuest link by
 * email, and printing a waitlist letter. The constructor points the reports path at the Reports
 * folder beside the test binaries, empties its Temp subfolder, and gives contact 100 an email
 * address. Because Temp is emptied first, each test can look for exactly one output file there.
 * Documents opens the folio, and a Dialogs helper answers each modal window as it appears. Dispose
 * clears the venue flags any test turns on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using ShSkins;
using Xunit;
using static Enterprise.Tests.RES.RealRes;
using static Enterprise.Tests.Support.Word;

namespace Enterprise.Tests.RES
{
    /// <summary>
    /// A stay's documents (the folio's Documents window, DorraVan.SulWordApplication) and the quotation and waitlist
    /// letters, for Ann Smith (contact 100, folio 500): templates in Reports beside the tests, files made in its Temp.
    /// </summary>
    [Collection("RES window")]
    public class StayDocumentsTests : IDisposable
    {
        readonly RealRes r;
        readonly string temp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports", "Temp");

        public StayDocumentsTests(ResWindow w)
        {
            r = new RealRes(w);
            // The templates are read from Reports, and the merged files land in its Temp
            // subfolder.
            SdlDB.DefaultReportsPath = Path.GetDirectoryName(temp);
            if (Directory.Exists(temp)) Directory.Delete(temp, true);
            r.Sql("UPDATE SdContacts SET Email='ann@example.test' WHERE ContactID=100");
        }

        public void Dispose()
        {
            // All four flags are reset whichever of them the test changed.
            r.Sql("UPDATE SdVenues SET QuotationFormat=0,WaitlistFormat=0,AllowEGuest=0,AllowSMSWebservice=0");
            r.Dispose();
        }

        /// <summary>
        /// Folio 500's Documents window, its template ticked, pPrepare done and the button named pButton pressed; a window
        /// then shown with a button pAnswer is answered by it. Returns the messages' texts.
        /// </summary>
        List<string> Documents(Action<Form> pPrepare, string pButton, string pAnswer)
        {
            var folio = new SuhReserSkin1(500);
            folio.Show();
            // The callback handles the Documents window by ticking its first template, running
            // pPrepare and pressing pButton. Any other window is answered with its pAnswer button
            // when it has one.
            var dialogs = new Dialogs(DialogResult.No, f =>
            {
                Button answer = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == pAnswer);
                if (f is global::DorraVan.SulWordApplication)
                {
                    Get<ListView>(f, "ReportListView").Items[0].Checked = true;
                    pPrepare(f);
                    Click(f, pButton);
                }
                else if (answer != null) answer.PerformClick();
            });
            // The click blocks while the modal windows run, so dialogs handles them until it
            // returns; the texts collected then come back to the caller.
            using (dialogs) Click(folio, "DocumentsButton");
            return dialogs.Texts;
        }

        [Fact]
        public void FolioDocumentsMailATemplateMergedForTheStay()
        {
            string mail = Path.Combine(temp, "mail");
            // The mail directory is set only around this call and cleared afterwards, so later
            // tests are not affected.
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", mail);
            Documents(d => Get<RadioButton>(d, "EmailRadioButton").Checked = true, "ExecuteButton", "");
            Environment.SetEnvironmentVariable("ENTERPRISE_MAIL_DIR", null);
            // The merged document is named after the template, the folio number and a varying
            // suffix, so it is found by pattern.
            string doc = Directory.GetFiles(temp, "Invoice_Standard_500_*.doc").Single();
            Assert.Matches("(?s)Folio\\W+500\\W.*Ann.*Smith", Text(doc));
            string sent = File.ReadAllText(Directory.GetFiles(mail).Single());
            Assert.Contains("To: ann@example.test", sent);
            Assert.Contains("X-Attachment: " + doc, sent);
        }

        [Fact]
        public void EGuestMailsAGuestWithoutACellTheLinkToTheirStay()
        {
            r.Sql("UPDATE SdVenues SET AllowEGuest=1,AllowSMSWebservice=1");
            // The venue is cached, so it is reset for the new eGuest and SMS flags to take effect.
            SdlCache.ResetVenue();
            // A local SMTP server on port 25 stores each received message as an .eml file in temp
            // while Documents runs.
            using (new MailServer.SmtpServer(25, temp))
                Assert.StartsWith("Email has been generated", Documents(d => { }, "eGuestBtn", "Email").Single());
            Assert.Contains("account?res=500&contact=100", File.ReadAllText(Directory.GetFiles(temp, "*.eml").Single()));
        }

        [Fact]
        public void WaitlistLetterNamesTheGuestAndTheRoom()
        {
            r.Sql("UPDATE SdVenues SET WaitlistFormat=1");
            // QuoteID -1 marks a new quote; SaveQuote fills in its ID through ref, and that ID
            // names the letter. Product 21 is Suite 1.
            var q = new BrameviaQuote { QuoteID = -1, IsWaitlist = true, ContactID = 100, DateArrival = DateTime.Today.AddDays(5), DateDeparture = DateTime.Today.AddDays(6),
                AccProducts = new List<BrameviaQuoteProduct> { new BrameviaQuoteProduct { ProductID = 21 } } };
            r.S.SaveQuote(ref q, 7);
            var s = new SuhQuote(q.QuoteID);
            s.Show();
            Click(s, "PrintButton");
            string letter = Directory.GetFiles(temp, "WaitlistGuest_" + q.QuoteID + "_*.doc").Single();
            Assert.Matches("(?s)Waitlist\\W+[0-9]+\\W.*Ann.*Smith.*Suite 1", Text(letter));
        }
    }
}
