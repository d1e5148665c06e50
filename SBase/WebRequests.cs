using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SBase
{
    /// <summary>
    /// One HTTP call to a web service, with basic authentication (as credentials or as an
    /// Authorization header) and extra headers; the answer comes back as text.
    /// </summary>
    public static class WebRequests
    {
        public class ExtraHeader
        {
            public string Name;
            public string Value;

            public ExtraHeader(string pName, string pValue)
            {
                Name = pName;
                Value = pValue;
            }
        }

        public struct RequestStruct
        {
            public string URL;
            public string Method;
            public string Data;
            public string ContentType;
            public string UserName;
            public string Password;
            /// <summary>Sends UserName/Password as a basic Authorization header.</summary>
            public bool AuthorizeHeader;
            /// <summary>Sends UserName/Password as network credentials.</summary>
            public bool DoCredentials;
            public Utils.LogType LogType;
            public List<ExtraHeader> ExtraHeaders;
        }

        /// <summary>
        /// Sends the request and returns the body of the answer. A failed call returns the body of
        /// the error answer when the service gave one, else an empty string; failures are logged.
        /// </summary>
        public static string DoWebRequest(RequestStruct pRequest)
        {
            string lResponse = "";
            try
            {
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(pRequest.URL);
                lRequest.Method = string.IsNullOrEmpty(pRequest.Method) ? "GET" : pRequest.Method;
                if (pRequest.DoCredentials)
                    lRequest.Credentials = new NetworkCredential(pRequest.UserName, pRequest.Password);
                if (pRequest.AuthorizeHeader)
                    lRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pRequest.UserName + ":" + pRequest.Password));
                if (pRequest.ExtraHeaders != null)
                    foreach (ExtraHeader lHeader in pRequest.ExtraHeaders)
                        lRequest.Headers[lHeader.Name] = lHeader.Value;
                if (!string.IsNullOrEmpty(pRequest.ContentType))
                    lRequest.ContentType = pRequest.ContentType;
                if (!string.IsNullOrEmpty(pRequest.Data) && lRequest.Method != "GET")
                {
                    byte[] lBytes = Encoding.UTF8.GetBytes(pRequest.Data);
                    lRequest.ContentLength = lBytes.Length;
                    using (Stream lStream = lRequest.GetRequestStream())
                        lStream.Write(lBytes, 0, lBytes.Length);
                }
                using (WebResponse lAnswer = lRequest.GetResponse())
                using (StreamReader lReader = new StreamReader(lAnswer.GetResponseStream()))
                    lResponse = lReader.ReadToEnd();
            }
            catch (WebException lEx)
            {
                if (lEx.Response != null)
                    using (StreamReader lReader = new StreamReader(lEx.Response.GetResponseStream()))
                        lResponse = lReader.ReadToEnd();
                Utils.WriteLog(pRequest.Method + " " + pRequest.URL + "\n" + lEx.Message + "\n" + pRequest.Data + "\n" + lResponse, pRequest.LogType);
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx, pRequest.LogType);
            }
            return lResponse;
        }
    }
}
