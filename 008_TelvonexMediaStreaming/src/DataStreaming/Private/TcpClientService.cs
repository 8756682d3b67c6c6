/*
 * Opens TCP connections, optionally wrapped in TLS, and returns them as data channels that hold
 * both the stream and the TcpClient. Both public methods share GetTcpClientAsync. It binds a
 * chosen source address for link-local targets, connects with cancellation wired to closing the
 * socket, and turns socket errors into DataStreamingException. The TLS path then authenticates
 * using the same close-on-cancel pattern. Each failure path closes the client before the exception
 * leaves.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.DataStreaming.Private
{
    internal class TcpClientService : ITcpClientService
    {
        private const string LinkLocalPrefix = "169.254";

        public async Task<IExtendedDataChannel> ConnectTcpChannelAsync(string address, ushort port, IPAddress sourceIpAddress, CancellationToken ct)
        {
            Log.Debug("Before connecting TCP channel {0}:{1}", address, port);

            var tcpClient = await GetTcpClientAsync(address, port, sourceIpAddress, ct);

            Log.Debug("After connecting TCP channel {0}:{1}", address, port);

            return new TcpClientDataChannel(tcpClient.GetStream(), tcpClient);
        }

        public async Task<IExtendedDataChannel> ConnectSslTcpChannelAsync(string address, ushort port, IPAddress sourceIpAddress, RemoteCertificateValidationCallback remoteCertificateValidationCallback, CancellationToken ct)
        {
            Parameter.RequiresNotNull(remoteCertificateValidationCallback);

            Log.Debug("Before connecting SSL TCP channel {0}:{1}", address, port);

            var tcpClient = await GetTcpClientAsync(address, port, sourceIpAddress, ct);

            // Passing false means disposing the SslStream also disposes the network stream beneath
            // it.
            var sslStream = new SslStream(tcpClient.GetStream(), false, remoteCertificateValidationCallback, null, EncryptionPolicy.RequireEncryption);

            try
            {
                // Authenticates asynchronously against the address as the server name; only
                // authentication failures become streaming errors.
                using (ct.Register(tcpClient.Close))
                {
                    await sslStream.AuthenticateAsClientAsync(address);
                }

                // A cancel that closes the socket may not make authentication observe ct, so this
                // check reports the cancellation explicitly.
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception e)
            {
                sslStream.Dispose();
                tcpClient.Close();

                // Cancellation takes precedence over the caught error, so errors caused by the
                // cancel-triggered Close are reported as cancellation instead of failure.
                if (ct.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                if (e is AuthenticationException)
                {
                    throw GetDataStreamingException(e, address, port);
                }

                // Other errors propagate unchanged after cleanup.
                throw;
            }

            Log.Debug("After connecting SSL TCP channel {0}:{1}", address, port);

            return new TcpClientDataChannel(sslStream, tcpClient);
        }

        private static DataStreamingException GetDataStreamingException(Exception e, string address, ushort port)
        {
            return new DataStreamingException(e, "Failed to connect TCP channel {0}:{1}.", address, port);
        }

        private static async Task<TcpClient> GetTcpClientAsync(string address, ushort port, IPAddress sourceIpAddress, CancellationToken ct)
        {
            var tcpClient = new TcpClient();

            // Binding must precede the connect, because a connected socket cannot be rebound.
            BindLocalEndPointIfLinkLocal(address, sourceIpAddress, tcpClient);

            try
            {
                try
                {
                    await TcpClientConnectAsync(tcpClient, address, port, ct);
                    return tcpClient;
                }
                catch (SocketException e)
                {
                    throw GetDataStreamingException(e, address, port);
                }
                catch (ObjectDisposedException)
                {
                    // Closing the client from the cancellation registration can end the pending
                    // connect with these exceptions, so they are reported as cancellation.
                    throw new TaskCanceledException();
                }
                catch (NullReferenceException)
                {
                    throw new TaskCanceledException();
                }
            }
            catch
            {
                // Catches everything, including exceptions rethrown by the inner handlers, so the
                // socket is closed on every failure.
                tcpClient.Close();
                throw;
            }
        }

        private static void BindLocalEndPointIfLinkLocal(string address, IPAddress sourceIpAddress, TcpClient tcpClient)
        {
            if (address.StartsWith(LinkLocalPrefix, StringComparison.Ordinal) && sourceIpAddress != null)
            {
                // Port 0 lets the OS pick an ephemeral local port, so only the source address is
                // fixed.
                tcpClient.Client.Bind(new IPEndPoint(sourceIpAddress, 0));
            }
        }

        private static async Task TcpClientConnectAsync(TcpClient client, string host, ushort port, CancellationToken ct)
        {
            Parameter.RequiresNotNull(client);

            // Avoids starting a connect when the token is already cancelled.
            ct.ThrowIfCancellationRequested();

            // Disposing the registration after connect means a later cancel no longer closes the
            // client returned to the caller.
            using (ct.Register(client.Close))
            {
                await Task.Factory.FromAsync(client.BeginConnect, client.EndConnect, host, (int)port, null);
            }

            // Covers a connect that completed even though cancellation fired during it.
            ct.ThrowIfCancellationRequested();
        }
    }
}
