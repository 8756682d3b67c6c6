using Telvonex.Remoting.Private.Common.Net;
using System;
using System.IO;
using System.Net;

namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    /// <summary>
    /// Disposing releases only the WebClient; the wrapped stream is not disposed here.
    /// </summary>
    internal class HttpStreamHandle : IDisposable
    {
        readonly WebClient webClient;

        public HttpStreamHandle(WebClient webClient, Stream stream)
        {
            this.webClient = webClient;
            this.Stream = new AsyncStream(stream);
        }

        public AsyncStream Stream { get; set; }

        public void Dispose()
        {
            webClient.Dispose();
        }
    }
}
