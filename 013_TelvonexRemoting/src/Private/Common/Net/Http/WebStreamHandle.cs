using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Private.Common.Net.Http;

/// <summary>
/// Owns the client that produced the stream; disposing the handle disposes the wrapped stream and
/// that client.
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
        Stream = new AsyncStream(stream);
    }

    public X509Certificate2 ServerCertificate { get; }
    /// <summary>
    /// The raw stream is wrapped once at construction and exposed as an AsyncStream.
    /// </summary>
    public AsyncStream Stream { get; set; }

    public void Dispose()
    {
        stream.Dispose();
        webClient.Dispose();
    }
}
