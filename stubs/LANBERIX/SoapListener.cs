// Part of the LANBERIX stand-in: SOAP 1.1 over HTTP on 127.0.0.1 (document/literal, wrapped, as the
// JalvaVel.LANBERIX proxy speaks it). Each request names an operation of LanberixService; its parameters
// are read by name, and the result and out parameters are written back in order.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

namespace LanberixServer
{
    public class SoapListener : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:8542/";
        private const string ServiceNamespace = "http://internal.example/";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener mListener = new HttpListener();
        private readonly LanberixService mService;
        private readonly object mLock = new object();
        private readonly Thread mThread;

        public SoapListener(string pPrefix, Store pStore)
        {
            mService = new LanberixService(pStore);
            mListener.Prefixes.Add(pPrefix);
            mListener.Start();
            mThread = new Thread(run) { IsBackground = true, Name = "LANBERIX stand-in" };
            mThread.Start();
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
                lock (mLock) {
                    lResponse = invoke(lCall);
                }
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
            try {
                byte[] lBytes = Encoding.UTF8.GetBytes(lResponse);
                pContext.Response.ContentType = "text/xml; charset=utf-8";
                pContext.Response.ContentLength64 = lBytes.Length;
                pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                pContext.Response.Close();
            } catch (Exception) {
                // The client has gone before its answer: the call ends here.
            }
        }

        private string invoke(XmlElement pCall)
        {
            string lOperation = pCall.LocalName;
            MethodInfo lMethod = typeof(LanberixService).GetMethod(lOperation);
            if (lMethod == null) throw new InvalidOperationException("The LANBERIX stand-in has no operation " + lOperation);
            ParameterInfo[] lParameters = lMethod.GetParameters();
            object[] lArgs = new object[lParameters.Length];
            for (int i = 0; i < lParameters.Length; i++) {
                if (lParameters[i].IsOut) continue;
                XmlElement lValue = pCall.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == lParameters[i].Name);
                lArgs[i] = read(lValue, lParameters[i].ParameterType);
            }
            object lResult = lMethod.Invoke(mService, lArgs);

            return envelope(w => {
                w.WriteStartElement(lOperation + "Response", ServiceNamespace);
                write(w, lOperation + "Result", lResult);
                for (int i = 0; i < lParameters.Length; i++) {
                    if (lParameters[i].IsOut) write(w, lParameters[i].Name, lArgs[i]);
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
            return lText;
        }

        private static void write(XmlWriter pWriter, string pName, object pValue)
        {
            if (pValue == null) return;
            pWriter.WriteStartElement(pName, ServiceNamespace);
            if (pValue is byte[]) pWriter.WriteBase64((byte[])pValue, 0, ((byte[])pValue).Length);
            else if (pValue is bool) pWriter.WriteString(XmlConvert.ToString((bool)pValue));
            else if (pValue is int) pWriter.WriteString(XmlConvert.ToString((int)pValue));
            else pWriter.WriteString(Convert.ToString(pValue));
            pWriter.WriteEndElement();
        }

        private static string envelope(Action<XmlWriter> pBody)
        {
            StringBuilder lText = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(lText, new XmlWriterSettings { Encoding = Encoding.UTF8 })) {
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
