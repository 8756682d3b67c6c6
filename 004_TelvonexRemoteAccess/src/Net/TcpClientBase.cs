using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Common;
using JetBrains.Annotations;

namespace Telvonex.RemoteAccess.Net
{
    /// <summary>
    /// Base TCP client that connects either directly or through a proxy found for the target, and
    /// hands out wrapped streams.
    /// </summary>
    internal abstract class TcpClientBase : ITcpClient
    {
        private readonly IConnectThroughProxyService connectThroughProxyService;
        private readonly Func<Stream, IStreamWrapper> streamWrapperProvider;

        protected TcpClientBase(IConnectThroughProxyService connectThroughProxyService, [NotNull] Func<Stream, IStreamWrapper> streamWrapperProvider)
            : this(connectThroughProxyService, new TcpClient(), streamWrapperProvider)
        {
        }

        protected TcpClientBase(IConnectThroughProxyService connectThroughProxyService, [NotNull] TcpClient client, [NotNull] Func<Stream, IStreamWrapper> streamWrapperProvider)
        {
            Client = client;
            this.connectThroughProxyService = connectThroughProxyService;
            this.streamWrapperProvider = streamWrapperProvider;
        }

        /// <summary>
        /// Gets the client.
        /// </summary>
        protected TcpClient Client { get; private set; }

        /// <summary>
        /// Gets the local IP End Point.
        /// </summary>
        /// <value>
        /// The Ip End Point or null if no connection has been established.
        /// </value>
        public IPEndPoint LocalIpEndPoint => Client.Client.LocalEndPoint as IPEndPoint;

        /// <summary>
        /// Connects to the remote host using the specified IP End Point.
        /// </summary>
        /// <param name="ipEndPoint">The IP End Point.</param>
        /// <param name="ct">Token for cancelling.</param>
        /// <returns>A task monitoring the operation.</returns>
        /// <exception cref="SocketException">If a socket error occurs during connect attempt.</exception>
        /// <exception cref="RemoteAccessProxyException">If connecting through a proxy failed.</exception>
        public async Task ConnectAsync(IPEndPoint ipEndPoint, CancellationToken ct)
        {
            Parameter.RequiresNotNull(ipEndPoint);

            // A null URI means no proxy applies to this endpoint and the connection is made
            // directly.
            var uri = connectThroughProxyService.GetUriToProxy(ipEndPoint);

            if (uri != null)
            {
                Log.Info("Connect through proxy: {0}", uri);
                // The TCP client connects to the proxy itself; the proxy service then asks it to
                // reach the real target over that stream.
                IStreamWrapper stream = await GetStreamToProxyAsync(uri.Host, uri.Port);
                await connectThroughProxyService.ConnectThroughProxyAsync(ipEndPoint, stream, ct);
            }
            else
            {
                // On cancellation the client is closed once the pending connect finishes, so the
                // socket does not stay open.
                await Client.ConnectAsync(ipEndPoint.Address, ipEndPoint.Port).WithCancellationAsync(CleanupAsync, ct);
            }
        }

        public IStreamWrapper GetStream()
        {
            // Each call wraps the client's network stream in a new wrapper, so SSL enabled on one
            // wrapper is not seen by another.
            return streamWrapperProvider(Client.GetStream());
        }

        /// <summary>
        /// Binds the specified end point.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        public void Bind(IPEndPoint endPoint)
        {
            Client.Client.Bind(endPoint);
        }

        /// <summary>
        /// Tells the client that no more data will be sent (on this socket, reads and sends may timeout)
        /// </summary>
        public void CloseWrite()
        {
            try
            {
                // Only the send direction is shut down; received data can still be read after
                // this.
                Client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (SocketException sexc)
            {
                Log.Debug("Could not send shutdown command on socket. Socket error: {0}. {1}", sexc.ErrorCode, sexc);
            }
            catch (ObjectDisposedException oexc)
            {
                Log.Debug("Could not send shutdown command on socket. Socket was disposed. {0}", oexc);
            }
        }

        public virtual void Close()
        {
            Client.Close();
        }

        private async Task CleanupAsync(Task task)
        {
            try
            {
                await task;

                Client.Close();
            }
            catch (OperationCanceledException oce)
            {
                Log.Debug("Exception caught when task has been cancelled and cleaned up.", oce);
            }
            catch (ObjectDisposedException ode)
            {
                Log.Debug("Exception caught when task has been cancelled and cleaned up.", ode);
            }
            catch (SocketException se)
            {
                Log.Debug("Exception caught when task has been cancelled and cleaned up.", se);
            }
        }

        private async Task<IStreamWrapper> GetStreamToProxyAsync(string proxyAddress, int proxyPort)
        {
            // No cancellation token is passed here, so connecting to the proxy cannot be
            // cancelled.
            await Client.ConnectAsync(proxyAddress, proxyPort);
            return GetStream();
        }
    }
}
