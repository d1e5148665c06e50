// Part of the PMS2WEB stand-in: SOAP 1.1 over HTTP on 127.0.0.1 (document/literal, wrapped, as the
// JalvaVel.PMS2WEB proxy speaks it). Each request names an operation of Pms2WebService; its parameters are read
// by name, and the result and ref parameters are written back in order. The proxy's operations stand in three
// SOAP namespaces (services.lordalia.co.za, services.crs.example, services.crs-provider.example), so the answer
// takes the namespace of the request.
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

namespace Pms2WebServer
{
    public class SoapListener : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:8541/";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly string[] Operations = { "UploadReservationInfo", "DownloadInfoToPMS", "SetWebUpdated2", "GetRateNameID" };

        private readonly HttpListener mListener = new HttpListener();
        public readonly Pms2WebService Service;

        public SoapListener(string pPrefix, Pms2WebService pService)
        {
            Service = pService;
            mListener.Prefixes.Add(pPrefix);
            mListener.Start();
            new Thread(run) { IsBackground = true, Name = "PMS2WEB stand-in" }.Start();
        }

        private void run()
        {
            while (mListener.IsListening) {
                HttpListenerContext lContext;
                try {
                    lContext = mListener.GetContext();
                } catch (Exception) {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => answer(lContext));
            }
        }

        private void answer(HttpListenerContext pContext)
        {
            string lResponse;
            try {
                XmlDocument lRequest = new XmlDocument();
                lRequest.Load(pContext.Request.InputStream);
                XmlElement lCall = lRequest.GetElementsByTagName("Body", SoapNamespace)[0].ChildNodes.OfType<XmlElement>().First();
                lResponse = invoke(lCall);
                pContext.Response.StatusCode = 200;
            } catch (Exception ex) {
                Exception lCause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                lResponse = envelope(w => {
                    w.WriteStartElement("soap", "Fault", SoapNamespace);
                    w.WriteElementString("faultcode", "soap:Server");
                    w.WriteElementString("faultstring", lCause.Message);
                    w.WriteEndElement();
                });
                pContext.Response.StatusCode = 500;
            }
            byte[] lBytes = Encoding.UTF8.GetBytes(lResponse);
            pContext.Response.ContentType = "text/xml; charset=utf-8";
            pContext.Response.ContentLength64 = lBytes.Length;
            pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
            pContext.Response.Close();
        }

        private string invoke(XmlElement pCall)
        {
            string lOperation = pCall.LocalName, lNamespace = pCall.NamespaceURI;
            if (Array.IndexOf(Operations, lOperation) < 0)
                throw new InvalidOperationException("The PMS2WEB stand-in has no operation " + lOperation);
            MethodInfo lMethod = typeof(Pms2WebService).GetMethod(lOperation);
            ParameterInfo[] lParameters = lMethod.GetParameters();
            object[] lArgs = new object[lParameters.Length];
            for (int i = 0; i < lParameters.Length; i++) {
                XmlElement lValue = pCall.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == lParameters[i].Name);
                Type lType = lParameters[i].ParameterType;
                lArgs[i] = read(lValue, lType.IsByRef ? lType.GetElementType() : lType);
            }
            object lResult = lMethod.Invoke(Service, lArgs);

            return envelope(w => {
                w.WriteStartElement(lOperation + "Response", lNamespace);
                write(w, lOperation + "Result", lNamespace, lResult);
                for (int i = 0; i < lParameters.Length; i++) {
                    if (lParameters[i].ParameterType.IsByRef) write(w, lParameters[i].Name, lNamespace, lArgs[i]);
                }
                w.WriteEndElement();
            });
        }

        private static object read(XmlElement pElement, Type pType)
        {
            if (pElement == null || pElement.GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true") return pType.IsValueType ? Activator.CreateInstance(pType) : null;
            string lText = pElement.InnerText;
            if (pType == typeof(byte[])) return Convert.FromBase64String(lText);
            if (pType == typeof(int)) return XmlConvert.ToInt32(lText);
            if (pType == typeof(bool)) return XmlConvert.ToBoolean(lText);
            if (pType == typeof(DateTime)) return XmlConvert.ToDateTime(lText, XmlDateTimeSerializationMode.Local);
            return lText;
        }

        private static void write(XmlWriter pWriter, string pName, string pNamespace, object pValue)
        {
            if (pValue == null) return;
            pWriter.WriteStartElement(pName, pNamespace);
            if (pValue is byte[]) pWriter.WriteBase64((byte[])pValue, 0, ((byte[])pValue).Length);
            else if (pValue is bool) pWriter.WriteString(XmlConvert.ToString((bool)pValue));
            else if (pValue is int) pWriter.WriteString(XmlConvert.ToString((int)pValue));
            else if (pValue is DateTime) pWriter.WriteString(XmlConvert.ToString((DateTime)pValue, XmlDateTimeSerializationMode.RoundtripKind));
            else pWriter.WriteString(Convert.ToString(pValue));
            pWriter.WriteEndElement();
        }

        private static string envelope(Action<XmlWriter> pBody)
        {
            StringBuilder lText = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(lText, new XmlWriterSettings { OmitXmlDeclaration = true })) {
                w.WriteStartElement("soap", "Envelope", SoapNamespace);
                w.WriteStartElement("soap", "Body", SoapNamespace);
                pBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return lText.ToString();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
