// Stand-in for the SMS gateway (its SOAP service SMSService.asmx, which LANREVO's NuxSMSWebService proxy calls):
// SOAP 1.1 over HTTP on 127.0.0.1, document/literal in the namespace http://tempuri.org/, with the one operation the
// suite calls, SendSMS(oMsg). Each message taken is kept as a text file in the folder (sender, account, each
// recipient, then the text) and SendSMSResult is true; a message without a recipient's number or without text is
// not taken (false). Nothing is sent to a phone.
// mono SmsServer.exe [folder] [prefix]: defaults $ENTERPRISE_SMS_DIR (else /tmp/enterprise-sms) and
// http://127.0.0.1:8544/SmsWS/, where the setting LANREVO_SMSService_NuxSMSWebService points.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SmsServer
{
    public sealed class SmsGateway : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:8544/SmsWS/";
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Sms = "http://tempuri.org/";

        readonly HttpListener mListener = new HttpListener();
        readonly string mFolder;
        int mCount;

        public static void Main(string[] args)
        {
            string lFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ENTERPRISE_SMS_DIR") ?? "/tmp/enterprise-sms";
            string lPrefix = args.Length > 1 ? args[1] : DefaultPrefix;
            using (new SmsGateway(lPrefix, lFolder))
            {
                Console.WriteLine("SMS gateway stand-in on " + lPrefix + ", messages in " + lFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Serves at pPrefix (e.g. http://127.0.0.1:8544/SmsWS/) and keeps the messages in pFolder.</summary>
        public SmsGateway(string pPrefix, string pFolder)
        {
            mFolder = pFolder;
            Directory.CreateDirectory(pFolder);
            mListener.Prefixes.Add(pPrefix);
            mListener.Start();
            new Thread(serve) { IsBackground = true, Name = "SMS gateway stand-in" }.Start();
        }

        void serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); }
                catch (Exception) { return; }
                int lStatus = 200;
                XElement lBody;
                try
                {
                    XElement lCall = XDocument.Load(lContext.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                    if (lCall.Name != Sms + "SendSMS") throw new InvalidOperationException("The SMS gateway stand-in has no operation " + lCall.Name.LocalName);
                    lBody = new XElement(Sms + "SendSMSResponse", new XElement(Sms + "SendSMSResult", keep(lCall.Element(Sms + "oMsg")) ? "true" : "false"));
                }
                catch (Exception ex)
                {
                    lStatus = 500;
                    lBody = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
                }
                byte[] lBytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", lBody)).ToString(SaveOptions.DisableFormatting));
                lContext.Response.StatusCode = lStatus;
                lContext.Response.ContentType = "text/xml; charset=utf-8";
                lContext.Response.ContentLength64 = lBytes.Length;
                lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                lContext.Response.Close();
            }
        }

        /// <summary>Writes the message to the folder when it has a text and a recipient with a number.</summary>
        bool keep(XElement pMsg)
        {
            Func<XElement, string, string> value = (e, name) => ((string)e.Element(Sms + name) ?? "").Trim();
            var lTo = pMsg == null ? new XElement[0] : pMsg.Elements(Sms + "Recipient").Elements(Sms + "SMSRecipient").Where(r => value(r, "Mobile") != "").ToArray();
            string lText = pMsg == null ? "" : (string)pMsg.Element(Sms + "Data") ?? "";
            if (lTo.Length == 0 || lText.Trim() == "") return false;
            var lFile = new StringBuilder();
            lFile.AppendLine("From: " + value(pMsg, "SenderName") + " (" + value(pMsg, "AppName") + ")");
            lFile.AppendLine("Account: " + value(pMsg, "SenderEMail"));
            foreach (XElement r in lTo) lFile.AppendLine("To: " + value(r, "Name") + " <" + value(r, "Mobile") + ">");
            lFile.AppendLine().Append(lText);
            int lNumber = Interlocked.Increment(ref mCount);
            File.WriteAllText(Path.Combine(mFolder, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + lNumber + ".sms"), lFile.ToString());
            return true;
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
