/*
 * Opens plain TCP or TLS connections and wraps each stream in a channel T built by the injected
 * factory. Both public methods go through ConnectAsync, which connects, sets keep-alive and turns
 * socket errors into NetworkMediaException. The TLS path then authenticates as a client before the
 * factory sees the stream. On failure, the TcpClient is closed before the exception leaves.
 */
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.DataStreaming.Private;

/// <summary>
/// Connects TCP (or TLS over TCP) channels and hands the stream to the factory registered for
/// the channel type T.
/// </summary>
internal class TcpClientService<T> : ITcpClientService<T>
    where T : IDataChannel
{
    private readonly ILog log = Log.Create();
    /// <summary>
    /// Receives the stream to use (network or SSL) and the TcpClient, so the channel can own and
    /// dispose both.
    /// </summary>
    private readonly Func<Stream, TcpClient, T> channelFactory;

    public TcpClientService(Func<Stream, TcpClient, T> channelFactory)
    {
        this.channelFactory = channelFactory;
    }

    public async Task<T> ConnectTcpChannelAsync(Uri uri, string interfaceId, TimeSpan keepConnectionTimeout, CancellationToken ct, string? proxyAddress = null)
    {
        // Any non-empty proxy address is rejected up front, before a socket is opened.
        if (!string.IsNullOrEmpty(proxyAddress))
        {
            throw new NetworkMediaException($"Connecting through the proxy {proxyAddress} is not supported.");
        }

        var tcpClient = await ConnectAsync(uri, keepConnectionTimeout, ct).ConfigureAwait(false);
        return channelFactory(tcpClient.GetStream(), tcpClient);
    }

    public async Task<T> ConnectSslTcpChannelAsync(Uri uri, string interfaceId, RemoteCertificateValidationCallback remoteCertificateValidationCallback, TimeSpan keepConnectionTimeout, CancellationToken ct)
    {
        var tcpClient = await ConnectAsync(uri, keepConnectionTimeout, ct).ConfigureAwait(false);
        // Passing false means disposing the SslStream also closes the underlying network stream.
        var sslStream = new SslStream(tcpClient.GetStream(), false, remoteCertificateValidationCallback, null, EncryptionPolicy.RequireEncryption);
        try
        {
            // The host name of the URI is the name the server certificate is checked against by
            // the validation callback.
            await sslStream.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = uri.Host }, ct).ConfigureAwait(false);
        }
        catch (AuthenticationException e)
        {
            // A failed handshake closes the connection and is rethrown as NetworkMediaException
            // with an IOException inside, the same shape as connect failures.
            tcpClient.Close();
            throw new NetworkMediaException($"TLS handshake with {uri.Host}:{uri.Port} failed.", new IOException(e.Message, e));
        }
        catch
        {
            // Other failures, including cancellation, dispose both objects and keep their original
            // exception type.
            sslStream.Dispose();
            tcpClient.Close();
            throw;
        }

        return channelFactory(sslStream, tcpClient);
    }

    private async Task<TcpClient> ConnectAsync(Uri uri, TimeSpan keepConnectionTimeout, CancellationToken ct)
    {
        log.Debug("Connecting TCP channel {0}:{1}", uri.Host, uri.Port);
        // NoDelay disables Nagle batching, so small protocol messages are sent at once.
        var tcpClient = new TcpClient { NoDelay = true };
        try
        {
            await tcpClient.ConnectAsync(uri.Host, uri.Port, ct).ConfigureAwait(false);
            if (keepConnectionTimeout > TimeSpan.Zero)
            {
                tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                // The keep-alive time is whole seconds, at least 1; e.g. 500 ms truncates to 0 and
                // becomes 1, and 90.7 s becomes 90.
                tcpClient.Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, Math.Max(1, (int)keepConnectionTimeout.TotalSeconds));
            }

            return tcpClient;
        }
        catch (SocketException e)
        {
            // Socket errors become NetworkMediaException so callers catch one type for connect
            // failures.
            tcpClient.Close();
            throw new NetworkMediaException($"Failed to connect TCP channel {uri.Host}:{uri.Port}.", new IOException(e.Message, e));
        }
        catch
        {
            tcpClient.Close();
            throw;
        }
    }
}
