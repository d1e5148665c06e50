using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LANREVO;
using Stubs.ReportServer;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    /// <summary>
    /// A custom document rendered by the report server (stand-in) and mailed as a PDF to the mail server stand-in on
    /// 127.0.0.1:25; a text message sent to the SMS gateway stand-in. Each is sent from an application domain of its
    /// own: under Mono, the first SOAP client made in a domain hands the domain's configuration over to System.Web,
    /// after which the app.config is no longer read.
    /// </summary>
    public class CustomDocumentTests : IDisposable
    {
        public class DocumentSender : MarshalByRefObject
        {
            public bool Send() => CustomDocuments.EmailDocument("Sea View", "desk@venue.example", "ann@guest.example", "12", "3", "Pro forma", "ann",
                false, "<p>Your document</p>", false);
            public bool Sms() => SdlSMS.SendSMS("Ann", "0821234567", "Sea View", "Room 12 is ready");
        }

        static bool inDomain(Func<DocumentSender, bool> pSend)
        {
            AppDomain domain = AppDomain.CreateDomain("EmailDocument", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                return pSend((DocumentSender)domain.CreateInstanceAndUnwrap(typeof(DocumentSender).Assembly.FullName, typeof(DocumentSender).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        readonly string kept = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose() => Directory.Delete(kept, true);

        [Fact]
        public void SmsIsTakenByTheGateway()
        {
            using (new SmsServer.SmsGateway(SmsServer.SmsGateway.DefaultPrefix, kept))
                Assert.True(inDomain(d => d.Sms()));
            Assert.EndsWith("To: Ann <0821234567>\n\nRoom 12 is ready", File.ReadAllText(Directory.GetFiles(kept).Single()));
        }

        [Fact]
        public void DocumentIsRenderedAndMailedAsPdf()
        {
            // The document is written to C:\LordaliaServices\LITE2WEBNEW\Email Documents\, here under a folder "C:".
            bool made = !Directory.Exists("C:");
            Directory.CreateDirectory(Path.Combine("C:", "LordaliaServices", "LITE2WEBNEW", "Email Documents"));
            try
            {
                using (new ReportServerStandIn("http://127.0.0.1:8545/ReportServer_LORDALIA/"))
                using (new MailServer.SmtpServer(25, kept))
                {
                    Assert.True(inDomain(d => d.Send()));
                    string mail = File.ReadAllText(Directory.GetFiles(kept, "*.eml").Single());
                    Assert.Contains("Subject: Pro forma", mail);
                    Assert.Matches("(?i)name=\"?Sea View_[0-9_]+\\.pdf", mail);
                    string attachment = Regex.Match(mail, @"(?i)Content-Transfer-Encoding: base64\r?\n(?:[^\r\n]+\r?\n)*?\r?\n((?:[A-Za-z0-9+/=]+\r?\n)+)", RegexOptions.RightToLeft).Groups[1].Value;
                    var pdf = PdfSharpCore.Pdf.IO.PdfReader.Open(new MemoryStream(Convert.FromBase64String(attachment)));
                    Assert.Equal("/CustomDocument/CustomDocument", pdf.Info.Title);
                    Assert.Equal("rid=12;did=3;un=ann", pdf.Info.Subject);
                }
            }
            finally
            {
                if (made) Directory.Delete("C:", true);
            }
        }
    }
}
