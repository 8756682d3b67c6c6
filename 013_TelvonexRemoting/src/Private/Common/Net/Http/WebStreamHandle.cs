using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Private.Common.Net.Http;

/// <summary>
/// Owns the client that produced the stream; disposing the handle disposes that client, not the
/// wrapped stream directly.
/// </summary>
internal class WebStreamHandle : IDisposable
{
    private readonly WebClient webClient;

    public WebStreamHandle(WebClient webClient, Stream stream, X509Certificate2 serverCertificate)
    {
        ServerCertificate = serverCertificate;
        this.webClient = webClient;
        Stream = new AsyncStream(stream);
    }

    public X509Certificate2 ServerCertificate { get; }
    /// <summary>
    /// The raw stream is wrapped once at construction and exposed as an AsyncStream.
    /// </summary>
    public AsyncStream Stream { get; set; }

    public void Dispose()
    {
        webClient.Dispose();
    }
}
