/*
 * Generic form that opens TCP or SSL channels of type T from a URI, a network interface id and a
 * keep-connection timeout.
 */
using System.Net.Security;

namespace Telvonex.MediaStreaming.DataStreaming;

internal interface ITcpClientService<T>
    where T : IDataChannel
{
    /// <summary>
    /// Only the plain TCP variant accepts a proxy address, and it defaults to null.
    /// </summary>
    Task<T> ConnectTcpChannelAsync(
        Uri uri,
        string interfaceId,
        TimeSpan keepConnectionTimeout,
        CancellationToken ct,
        string? proxyAddress = null
    );

    Task<T> ConnectSslTcpChannelAsync(
        Uri uri,
        string interfaceId,
        RemoteCertificateValidationCallback remoteCertificateValidationCallback,
        TimeSpan keepConnectionTimeout,
        CancellationToken ct
    );
}
