using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LANREVO;
using Stubs.ReportServer;
using Xunit;

namespace Enterprise.Tests.LANREVO
{
    /// <summary>
    /// A custom document rendered by the report server (stand-in) and mailed as a PDF to an SMTP sink on
    /// 127.0.0.1:25. It runs in an application domain of its own: under Mono, the first SOAP client made in a
    /// domain hands the domain's configuration over to System.Web, after which the app.config is no longer read.
    /// </summary>
    public class CustomDocumentTests
    {
        /// <summary>A plain SMTP server that keeps each message it is given.</summary>
        sealed class SmtpSink : IDisposable
        {
            readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 25);
            public readonly List<string> Messages = new List<string>();

            public SmtpSink()
            {
                mListener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                            using (TcpClient c = mListener.AcceptTcpClient())
                            {
                                var r = new StreamReader(c.GetStream());
                                var w = new StreamWriter(c.GetStream()) { NewLine = "\r\n", AutoFlush = true };
                                w.WriteLine("220 sink");
                                for (string line; (line = r.ReadLine()) != null && !line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase);)
                                {
                                    if (!line.Equals("DATA", StringComparison.OrdinalIgnoreCase)) { w.WriteLine("250 ok"); continue; }
                                    w.WriteLine("354 go on");
                                    var message = new StringBuilder();
                                    while ((line = r.ReadLine()) != ".") message.AppendLine(line);
                                    lock (Messages) Messages.Add(message.ToString());
                                    w.WriteLine("250 kept");
                                }
                                w.WriteLine("221 bye");
                            }
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => mListener.Stop();
        }

        public class DocumentSender : MarshalByRefObject
        {
            public bool Send() => CustomDocuments.EmailDocument("Sea View", "desk@venue.example", "ann@guest.example", "12", "3", "Pro forma", "ann",
                false, "<p>Your document</p>", false);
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
                using (var smtp = new SmtpSink())
                {
                    AppDomain domain = AppDomain.CreateDomain("EmailDocument", null, AppDomain.CurrentDomain.SetupInformation);
                    try
                    {
                        var sender = (DocumentSender)domain.CreateInstanceAndUnwrap(typeof(DocumentSender).Assembly.FullName, typeof(DocumentSender).FullName);
                        Assert.True(sender.Send());
                    }
                    finally
                    {
                        AppDomain.Unload(domain);
                    }

                    string mail = smtp.Messages.Single();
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
