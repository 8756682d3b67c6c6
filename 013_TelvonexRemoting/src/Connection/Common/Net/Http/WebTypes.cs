/*
 * Plain data carriers used by the HTTP code. WebService pairs a listener with its options for an
 * accept loop, WebStreamHandle keeps a WebClient alive alongside the stream it produced, and
 * WebRequest is the per-request record handed to the web request receiver. Both WebStreamHandle
 * and WebRequest wrap their raw stream in an AsyncStream when they are constructed.
 */
namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Common.Net;
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;

    internal class WebService
    {
        public WebService(HttpListener webServer, ServiceOptions serviceOptions)
        {
            WebServer = webServer;
            ServiceOptions = serviceOptions;
        }

        public HttpListener WebServer { get; private set; }
        public ServiceOptions ServiceOptions { get; private set; }
    }

    /// <summary>
    /// Owns the WebClient that produced the stream. Dispose releases the wrapped stream and the
    /// WebClient.
    /// </summary>
    internal class WebStreamHandle : IDisposable
    {
        private readonly WebClient webClient;
        private readonly Stream stream;

        public WebStreamHandle(WebClient webClient, Stream stream, X509Certificate2 serverCertificate)
        {
            ServerCertificate = serverCertificate;
            this.webClient = webClient;
            this.stream = stream;
            // Stream wraps the same raw stream that Dispose releases. Dispose does not touch the
            // wrapper, and replacing Stream does not change which stream Dispose releases.
            Stream = new AsyncStream(stream);
        }

        public X509Certificate2 ServerCertificate { get; }
        public AsyncStream Stream { get; set; }

        public void Dispose()
        {
            stream.Dispose();
            webClient.Dispose();
        }
    }

    internal class WebRequest
    {
        public WebRequest(Uri uri, string method, IIdentity identity, byte[] requestData, HttpListenerResponse response, IPEndPoint remoteEndPoint, ServiceOptions serviceOptions)
        {
            Uri = uri;
            Method = method;
            Identity = identity;
            RequestData = requestData;
            Response = response;
            RemoteEndPoint = remoteEndPoint;
            ServiceOptions = serviceOptions;
            // The output stream is wrapped once here, so writes through ResponseStream go to the
            // response that ProcessRequestAsync disposes after the receiver returns.
            ResponseStream = new AsyncStream(response.OutputStream);
        }

        public Uri Uri { get; private set; }
        public string Method { get; private set; }
        public IIdentity Identity { get; private set; }
        public byte[] RequestData { get; private set; }
        public HttpListenerResponse Response { get; private set; }
        public IPEndPoint RemoteEndPoint { get; private set; }
        public ServiceOptions ServiceOptions { get; private set; }
        public AsyncStream ResponseStream { get; private set; }

        public override string ToString()
        {
            // Produces a log line with the URI, the remote end point and the method, in that
            // order.
            return Format.Text("{0} <- {1}, {2}", Uri, RemoteEndPoint, Method);
        }
    }
}
