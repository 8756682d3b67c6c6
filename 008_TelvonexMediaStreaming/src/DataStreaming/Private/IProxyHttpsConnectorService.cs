using System.Net.Sockets;

namespace Telvonex.MediaStreaming.DataStreaming.Private;

/// <summary>
/// Service that allows to connect via a non-transparent(NT) proxy over HTTPS
/// </summary>
internal interface IProxyHttpsConnectorService
{
    /// <summary>
    /// Connect via a non-transparent proxy over HTTPS
    /// </summary>
    /// <exception cref="Exception">If proxy connection fails for some reason</exception>
    Task ConnectThroughProxyAsync(string address, ushort port, NetworkStream proxyStream, CancellationToken ct);
}
