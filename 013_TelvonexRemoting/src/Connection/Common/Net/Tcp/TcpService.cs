using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Connection.Common.Net.Tcp
{
    internal class TcpService : ITcpService 
    {
        private static readonly TimeSpan DefaultConnectTimout = TimeSpan.FromSeconds(10);
        private readonly ITimer timer;

        public TcpService(ITimer timer)
        {
            this.timer = timer;
        }

        public TcpServer StartServer(int port = 0)
        {
            return StartServer(new IPEndPoint(IPAddress.Any, port));
        }

        public TcpServer StartServer(IPEndPoint localEndPoint)
        {
            var tcpListener = new TcpListener(localEndPoint);
            tcpListener.Start();
            return new TcpServerImpl(tcpListener);
        }

        public async Task<TcpStream> AcceptConnectionAsync(TcpServer tcpServer, CancellationToken ct)
        {
            var tcpServerImpl = TcpServerImpl.From(tcpServer);

            try
            {
                // The accept has no token of its own, so cancellation is layered on; a listener
                // stopped during the accept surfaces as ObjectDisposedException and is mapped to
                // cancellation.
                TcpClient tcpClient = await tcpServerImpl.TcpListener.AcceptTcpClientAsync().WithCancellation(ct);
                // On close, unsent data gets up to 3 seconds to be delivered before the socket is
                // reset.
                tcpClient.LingerState = new LingerOption(true, 3);
                Stream networkStream = tcpClient.GetStream();
                return TcpStream.CreateServerStream(tcpClient, networkStream);
            }
            catch (ObjectDisposedException)
            {
                throw new TaskCanceledException();
            }
        }

        public Task<TcpStream> ConnectAsync(int port, CancellationToken ct)
        {
            return ConnectAsync(port, DefaultConnectTimout, ct);
        }

        public Task<TcpStream> ConnectAsync(int port, TimeSpan timeout, CancellationToken ct)
        {
            return ConnectAsync(new IPEndPoint(IPAddress.Loopback, port), timeout, ct);
        }

        public Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, CancellationToken ct)
        {
            return ConnectAsync(remoteEndPoint, DefaultConnectTimout, ct);
        }

        /// <summary>
        /// Defaults to a 10 s timeout through the overloads without one.
        /// </summary>
        public async Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct)
        {
            var tcpClient = new TcpClient();
            await ConnectAsync(tcpClient, remoteEndPoint, timeout, ct);
            tcpClient.LingerState = new LingerOption(true, 3);
            Stream networkStream = tcpClient.GetStream();
            return TcpStream.CreateClientStream(tcpClient, networkStream);
        }

        private async Task ConnectAsync(TcpClient tcpClient, EndPoint remoteEndPoint, TimeSpan timout, CancellationToken ct)
        {
            if (remoteEndPoint is IPEndPoint ipRemoteEndPoint)
            {
                await ConnectAsync(tcpClient, ipRemoteEndPoint.Address, ipRemoteEndPoint.Port, timout, ct);
            }
            else
            {
                // Any non-IP endpoint is assumed to be a DnsEndPoint; another EndPoint type throws
                // InvalidCastException here.
                var dnsEndPoint = (DnsEndPoint)remoteEndPoint;
                var resolvedIp = await ResolveHostAsync(dnsEndPoint.Host);
                await ConnectAsync(tcpClient, resolvedIp, dnsEndPoint.Port, timout, ct);
            }
        }

        private Task ConnectAsync(TcpClient tcpClient, IPAddress address, int port, TimeSpan timout, CancellationToken ct)
        {
            // TCP client connect can throw asynchronously a SocketException when an underlying operation
            // fails asynchronously. Code should handle both this exception, and cancellation.
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                // Cancel task completion source incase provided cancellation token gets signaled
                tcs.TrySetCanceledFrom(ct);

                // complete task completion source with any exception, incase timout is reached
                timer.TriggerAfter(timout, () => TrySetTimoutException(tcs, tcpClient, address, port));

                // Begin an asynchronous connect operation. The connect will continue in the thread pool
                // until it is completed (either successfully or incase of errors).
                // No matter what the result is, complete task completion source
                // see documentation at https://msdn.microsoft.com/en-us/library/system.net.sockets.tcpclient.beginconnect(v=vs.110).aspx
                tcpClient.BeginConnect(address, port, ar =>
                {
                    try
                    {
                        // wait for connection to complete (may throw an exception)
                        tcpClient.EndConnect(ar);

                        // complete task completion source with possible cancelation exception
                        tcs.TrySetResult(true);
                    }
                    catch (Exception e)
                    {
                        tcs.TrySetException(e);
                    }
                }, null);

                // incase of task cancellation, register to close the tcp client and it's network stream 
                var ctr = ct.Register(() => Cancel(tcs, tcpClient));

                // dispose resources when task completion source getting any resolved state (complete, cancel, exception)
                tcs.Task.ContinueWith(_ => ctr.Dispose());
            }
            catch (Exception e)
            {
                Log.Warn("Error {0}", e);
                tcs.TrySetException(e);
            }

            return tcs.Task;
        }

       

        private static async Task<IPAddress> ResolveHostAsync(string host)
        {
            try
            {
                if (IPAddress.TryParse(host, out IPAddress hostAddress))
                {
                    // The host is already an IP address
                    return hostAddress;
                }

                // This might throw if the host is no found
                IPHostEntry ipHostEntry = await Dns.GetHostEntryAsync(host);
                // Only IPv4 addresses are accepted; a host with only IPv6 entries throws
                // EndpointNotFoundException.
                hostAddress = ipHostEntry.AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);

                if (hostAddress == null)
                {
                    throw new EndpointNotFoundException("Unable to resolve host name " + host);
                }

                return hostAddress;
            }
            catch (SocketException e)
            {
                // Lookup failures are reported as EndpointNotFoundException, like an unresolvable
                // host.
                throw new EndpointNotFoundException("Unable to resolve host name " + host, e);
            }
        }

        private static void TrySetTimoutException(TaskCompletionSource<bool> tcs, TcpClient tcpClient, IPAddress address, int port)
        {
            // The timer fires even after completion; nothing is done if the connect already
            // finished.
            if 
            (
                tcs.Task.Status != TaskStatus.RanToCompletion &&
                tcs.Task.Status != TaskStatus.Canceled &&
                tcs.Task.Status != TaskStatus.Faulted
            )
            {
                string message = $"Timeout for {address}:{port}";
                EndpointNotFoundException timoutException = new EndpointNotFoundException(message, new TimeoutException(message));
                // Only the winner of the race closes the client, so a connection that just
                // succeeded is not torn down; the later TrySetCanceled in Cancel then has no
                // effect.
                if (tcs.TrySetException(timoutException))
                {
                    Cancel(tcs, tcpClient);
                }
            }
        }

        private static void Cancel(TaskCompletionSource<bool> tcs, TcpClient tcpClient)
        {
            tcs.TrySetCanceled();
            try
            {
                tcpClient.Close();
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to close cancel tcp client {0}", ex.Message);
            }
        }
    }
}
