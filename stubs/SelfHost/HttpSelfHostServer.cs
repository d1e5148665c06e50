// Stand-in for System.Web.Http.SelfHost (ASP.NET Web API self-host), which no registry serves here:
// HttpSelfHostConfiguration and HttpSelfHostServer with the members the suite calls. The server listens with
// System.Net.HttpListener and hands each request to Web API's own HttpServer (Microsoft.AspNet.WebApi.Core),
// so routes, controllers, parameter binding and formatters are the real Web API's.
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Hosting;

namespace System.Web.Http.SelfHost
{
    /// <summary>A Web API configuration for a server listening on BaseAddress.</summary>
    public class HttpSelfHostConfiguration : HttpConfiguration
    {
        public HttpSelfHostConfiguration(string baseAddress) : this(new Uri(baseAddress, UriKind.Absolute)) { }

        /// <summary>
        /// Any absolute URI is taken as the base address here, while the real
        /// HttpSelfHostConfiguration throws ArgumentException for a scheme other than http or
        /// https.
        /// </summary>
        public HttpSelfHostConfiguration(Uri baseAddress) : base(new HttpRouteCollection(baseAddress.AbsolutePath))
        {
            BaseAddress = baseAddress;
        }

        public Uri BaseAddress { get; }

        /// <summary>The largest request body accepted, in bytes; a larger one is answered 413.</summary>
        public long MaxReceivedMessageSize { get; set; } = 65536;
    }

    /// <summary>Serves a HttpSelfHostConfiguration on its base address.</summary>
    public sealed class HttpSelfHostServer : HttpServer
    {
        readonly HttpSelfHostConfiguration configuration;
        HttpListener listener;

        public HttpSelfHostServer(HttpSelfHostConfiguration configuration) : base(configuration)
        {
            this.configuration = configuration;
        }

        public Task OpenAsync()
        {
            string prefix = configuration.BaseAddress.GetLeftPart(UriPartial.Path);
            listener = new HttpListener();
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            Task.Run(AcceptAsync);
            return Task.FromResult(0);
        }

        public Task CloseAsync()
        {
            if (listener != null && listener.IsListening)
                listener.Close();
            return Task.FromResult(0);
        }

        async Task AcceptAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) when (!listener.IsListening) { return; }
                catch (HttpListenerException) { continue; }
                var _ = Task.Run(() => ProcessAsync(context));
            }
        }

        async Task ProcessAsync(HttpListenerContext context)
        {
            HttpListenerRequest from = context.Request;
            HttpListenerResponse to = context.Response;
            try
            {
                // Only the declared Content-Length is measured against the limit, so a chunked
                // request, which declares none (-1), is read whole whatever its size; the real
                // self-host, built on WCF, refuses any message over MaxReceivedMessageSize.
                if (from.ContentLength64 > configuration.MaxReceivedMessageSize)
                {
                    to.StatusCode = 413;
                    return;
                }
                var body = new MemoryStream();
                await from.InputStream.CopyToAsync(body);
                body.Position = 0;
                using (var request = new HttpRequestMessage(new HttpMethod(from.HttpMethod), from.Url) { Content = new StreamContent(body) })
                {
                    foreach (string name in from.Headers.AllKeys)
                    {
                        string[] values = from.Headers.GetValues(name);
                        if (!request.Headers.TryAddWithoutValidation(name, values))
                            request.Content.Headers.TryAddWithoutValidation(name, values);
                    }
                    request.Properties[HttpPropertyKeys.IsLocalKey] = new Lazy<bool>(() => from.IsLocal);
                    using (HttpResponseMessage response = await SendAsync(request, CancellationToken.None))
                        await WriteAsync(response, to);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                to.StatusCode = 500;
            }
            finally
            {
                try { to.Close(); } catch (Exception) { }
            }
        }

        static async Task WriteAsync(HttpResponseMessage response, HttpListenerResponse to)
        {
            to.StatusCode = (int)response.StatusCode;
            if (response.ReasonPhrase != null)
                to.StatusDescription = response.ReasonPhrase;
            foreach (var header in response.Headers)
                if (header.Key != "Transfer-Encoding" && header.Key != "Content-Length")
                    to.AddHeader(header.Key, string.Join(", ", header.Value));
            if (response.Content == null)
                return;
            byte[] bytes = await response.Content.ReadAsByteArrayAsync();
            foreach (var header in response.Content.Headers)
                if (header.Key == "Content-Type")
                    to.ContentType = string.Join(", ", header.Value);
                else if (header.Key != "Content-Length")
                    to.AddHeader(header.Key, string.Join(", ", header.Value));
            to.ContentLength64 = bytes.Length;
            await to.OutputStream.WriteAsync(bytes, 0, bytes.Length);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                CloseAsync();
            base.Dispose(disposing);
        }
    }
}
