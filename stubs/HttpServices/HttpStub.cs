// Stand-in base for the internet web services the suite calls (Everlytic, ActiveCampaign, Torque):
// an HttpListener on 127.0.0.1 that hands each request to the service class and keeps every
// request it was sent. Start it in-process (tests) or from any program; Stop ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs.HttpServices
{
    public abstract class HttpStub : IDisposable
    {
        /// <summary>One request as received: method, path with query, headers and body.</summary>
        public class Request
        {
            public string Method, Path, Body;
            public WebHeaderCollection Headers;
        }

        private readonly HttpListener mListener = new HttpListener();
        private Thread mThread;
        public readonly List<Request> Requests = new List<Request>();
        /// <summary>When set, a request without basic credentials gets a 401 challenge.</summary>
        protected bool RequireBasicAuth;

        /// <summary>Listens on pPrefix, e.g. "http://127.0.0.1:8551/".</summary>
        public void Start(string pPrefix)
        {
            mListener.Prefixes.Add(pPrefix);
            mListener.Start();
            mThread = new Thread(serve) { IsBackground = true };
            mThread.Start();
        }

        private void serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext lContext;
                try { lContext = mListener.GetContext(); }
                catch { return; }
                var lRequest = new Request { Method = lContext.Request.HttpMethod, Path = lContext.Request.Url.PathAndQuery, Headers = (WebHeaderCollection)lContext.Request.Headers };
                using (var lReader = new StreamReader(lContext.Request.InputStream, Encoding.UTF8))
                    lRequest.Body = lReader.ReadToEnd();
                int lStatus = 200;
                string lAnswer;
                if (RequireBasicAuth && string.IsNullOrEmpty(lRequest.Headers["Authorization"]))
                {
                    lContext.Response.KeepAlive = false;
                    lContext.Response.StatusCode = 401;
                    lContext.Response.AddHeader("WWW-Authenticate", "Basic realm=\"api\"");
                    lContext.Response.Close();
                    continue;
                }
                lock (this)
                {
                    Requests.Add(lRequest);
                    try { lAnswer = Handle(lRequest, ref lStatus); }
                    catch (Exception lEx) { lStatus = 400; lAnswer = "{\"message\":\"" + lEx.Message.Replace("\"", "'") + "\"}"; }
                }
                byte[] lBytes = Encoding.UTF8.GetBytes(lAnswer ?? "");
                lContext.Response.KeepAlive = false;
                lContext.Response.StatusCode = lStatus;
                lContext.Response.ContentType = "application/json";
                lContext.Response.ContentLength64 = lBytes.Length;
                lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                lContext.Response.Close();
            }
        }

        /// <summary>Answers one request; sets pStatus for anything but 200.</summary>
        protected abstract string Handle(Request pRequest, ref int pStatus);

        public void Stop()
        {
            if (mListener.IsListening) mListener.Stop();
            mListener.Close();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
