/*
 * Pairs a response stream with the WebClient that produced it and exposes the stream wrapped in an
 * AsyncStream.
 */
using Telvonex.Remoting.Private.Common.Net;
using System;
using System.IO;
using System.Net;

namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    /// <summary>
    /// Disposing releases the wrapped stream and the WebClient.
    /// </summary>
    internal class HttpStreamHandle : IDisposable
    {
        readonly WebClient webClient;
        readonly Stream stream;

        public HttpStreamHandle(WebClient webClient, Stream stream)
        {
            this.webClient = webClient;
            this.stream = stream;
            this.Stream = new AsyncStream(stream);
        }

        public AsyncStream Stream { get; set; }

        public void Dispose()
        {
            // This disposes the stream given to the constructor, not whatever Stream may later be
            // set to.
            stream.Dispose();
            webClient.Dispose();
        }
    }
}
