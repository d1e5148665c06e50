// Stand-in for the Reporting Services report server (its execution service,
// ReportExecution2005.asmx), a renderer this machine lacks. It answers the SOAP operations the
// suite calls on 127.0.0.1: LoadReport opens an execution, SetExecutionParameters keeps its
// parameters, Render returns a one-page PDF whose document information names the report and
// the parameters it was given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs.ReportServer
{
    public sealed class ReportServerStandIn : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Rs = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

        readonly HttpListener mListener = new HttpListener();
        readonly Dictionary<string, string> mReports = new Dictionary<string, string>();
        readonly Dictionary<string, string> mParameters = new Dictionary<string, string>();

        /// <summary>Starts serving at pPrefix, e.g. http://127.0.0.1:8545/ReportServer_LORDALIA/.</summary>
        public ReportServerStandIn(string pPrefix)
        {
            mListener.Prefixes.Add(pPrefix);
            mListener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        void serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                try { answer(lContext); }
                catch (Exception ex) { reply(lContext, 500, fault(ex.Message)); }
            }
        }

        void answer(HttpListenerContext pContext)
        {
            XDocument lRequest;
            using (StreamReader lReader = new StreamReader(pContext.Request.InputStream, Encoding.UTF8))
                lRequest = XDocument.Parse(lReader.ReadToEnd());
            XElement lCall = lRequest.Root.Element(Soap + "Body").Elements().First();
            string lID = (string)lRequest.Descendants(Rs + "ExecutionID").FirstOrDefault();
            XElement lResult;
            lock (mReports)
            {
                switch (lCall.Name.LocalName)
                {
                    case "LoadReport":
                        lID = Guid.NewGuid().ToString("N");
                        // Any report path is accepted and no report definition is read, whereas
                        // the real LoadReport fails for a path that names no report on the server.
                        mReports[lID] = (string)lCall.Element(Rs + "Report");
                        mParameters[lID] = "";
                        lResult = new XElement(Rs + "executionInfo", new XElement(Rs + "ExecutionID", lID), new XElement(Rs + "ReportPath", mReports[lID]));
                        break;
                    case "SetExecutionParameters":
                        checkExecution(lID);
                        // Whatever names and values arrive are kept as given; the real server
                        // checks them against the report's declared parameters and rejects a name
                        // it does not define.
                        mParameters[lID] = string.Join(";", lCall.Descendants(Rs + "ParameterValue")
                            .Select(p => (string)p.Element(Rs + "Name") + "=" + (string)p.Element(Rs + "Value")));
                        lResult = new XElement(Rs + "executionInfo", new XElement(Rs + "ExecutionID", lID), new XElement(Rs + "ReportPath", mReports[lID]));
                        break;
                    case "Render":
                        checkExecution(lID);
                        // The request's Format and DeviceInfo are never read, so every render is
                        // PDF; the real Render produces the format asked for, such as Excel or an
                        // image.
                        lResult = new XElement(Rs + "Result", Convert.ToBase64String(renderPdf(mReports[lID], mParameters[lID])));
                        break;
                    default:
                        throw new InvalidOperationException("Operation " + lCall.Name.LocalName + " is not served");
                }
            }
            XElement lResponse = new XElement(Rs + lCall.Name.LocalName + "Response", lResult);
            if (lCall.Name.LocalName == "Render")
                lResponse.Add(new XElement(Rs + "Extension", "pdf"), new XElement(Rs + "MimeType", "application/pdf"),
                    new XElement(Rs + "Encoding", ""), new XElement(Rs + "Warnings"), new XElement(Rs + "StreamIds"));
            reply(pContext, 200, new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Header", new XElement(Rs + "ExecutionHeader", new XElement(Rs + "ExecutionID", lID))),
                new XElement(Soap + "Body", lResponse))));
        }

        void checkExecution(string pID)
        {
            if (pID == null || !mReports.ContainsKey(pID))
                throw new InvalidOperationException("No report is loaded for this execution");
        }

        static byte[] renderPdf(string pReport, string pParameters)
        {
            using (PdfSharpCore.Pdf.PdfDocument lDoc = new PdfSharpCore.Pdf.PdfDocument())
            using (MemoryStream lStream = new MemoryStream())
            {
                lDoc.Info.Title = pReport;
                lDoc.Info.Subject = pParameters;
                lDoc.AddPage();
                lDoc.Save(lStream, false);
                return lStream.ToArray();
            }
        }

        static XDocument fault(string pMessage)
        {
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body",
                new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", pMessage)))));
        }

        static void reply(HttpListenerContext pContext, int pStatus, XDocument pBody)
        {
            byte[] lBytes = Encoding.UTF8.GetBytes(pBody.ToString(SaveOptions.DisableFormatting));
            pContext.Response.StatusCode = pStatus;
            pContext.Response.ContentType = "text/xml; charset=utf-8";
            pContext.Response.ContentLength64 = lBytes.Length;
            pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
            pContext.Response.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
