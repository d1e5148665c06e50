// Stand-in for the mail server the suite mails through (the SMTPHost setting, 127.0.0.1, on the port of
// system.net/mailSettings, 25 by default): a plain SMTP server on 127.0.0.1 that takes every message it is given
// (HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP, QUIT; it offers no login, so none is asked) and keeps each one as an
// .eml file in its folder. Nothing is delivered.
// mono MailServer.exe [port] [folder]: defaults 25 and $ENTERPRISE_MAIL_DIR (else /tmp/enterprise-mail), the folder
// the MAPI stand-in writes to.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MailServer
{
    public sealed class SmtpServer : IDisposable
    {
        readonly TcpListener mListener;
        readonly string mFolder;
        int mCount;

        public static void Main(string[] args)
        {
            int lPort = args.Length > 0 ? int.Parse(args[0]) : 25;
            string lFolder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("ENTERPRISE_MAIL_DIR") ?? "/tmp/enterprise-mail";
            using (new SmtpServer(lPort, lFolder))
            {
                Console.WriteLine("Mail server stand-in on 127.0.0.1:" + lPort + ", messages in " + lFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Listens on 127.0.0.1:pPort and keeps the messages in pFolder.</summary>
        public SmtpServer(int pPort, string pFolder)
        {
            mFolder = pFolder;
            Directory.CreateDirectory(pFolder);
            mListener = new TcpListener(IPAddress.Loopback, pPort);
            mListener.Start();
            new Thread(serve) { IsBackground = true, Name = "Mail server stand-in" }.Start();
        }

        void serve()
        {
            while (true)
            {
                TcpClient lClient;
                try { lClient = mListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => talk(lClient));
            }
        }

        /// <summary>One SMTP session.</summary>
        void talk(TcpClient pClient)
        {
            using (pClient)
            try
            {
                var r = new StreamReader(pClient.GetStream(), Encoding.ASCII);
                var w = new StreamWriter(pClient.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                w.WriteLine("220 127.0.0.1 mail server stand-in");
                for (string lLine; (lLine = r.ReadLine()) != null;)
                {
                    string lVerb = (lLine.Length < 4 ? lLine : lLine.Substring(0, 4)).ToUpperInvariant();
                    if (lVerb == "QUIT") { w.WriteLine("221 bye"); return; }
                    if (lVerb != "DATA") { w.WriteLine("250 ok"); continue; }
                    w.WriteLine("354 end with <CRLF>.<CRLF>");
                    var lMessage = new StringBuilder();
                    while ((lLine = r.ReadLine()) != null && lLine != ".")
                        lMessage.Append(lLine.StartsWith("..") ? lLine.Substring(1) : lLine).Append("\r\n");
                    if (lLine == null) return;
                    string lName = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref mCount) + ".eml";
                    File.WriteAllText(Path.Combine(mFolder, lName), lMessage.ToString(), Encoding.ASCII);
                    w.WriteLine("250 kept as " + lName);
                }
            }
            catch (IOException) { }
        }

        public void Dispose()
        {
            mListener.Stop();
        }
    }
}
