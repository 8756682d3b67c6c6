/*
 * Starts TCP listeners and opens TCP connections, wrapping each connected client in a TcpStream.
 * Accepted clients become server streams; outgoing clients become client streams that carry the
 * injected certificate-name validator and the target host text. An outgoing connect first resolves
 * a DNS name to an IPv4 address. It then races three outcomes on one TaskCompletionSource: the
 * socket's connect callback, a timer-driven timeout and caller cancellation. The first outcome
 * decides the task, later Try* calls do nothing, and both timeout and cancellation close the
 * TcpClient to abandon the pending connect.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Private.Common.Net.Tcp {
    internal class TcpService : ITcpService {

        /// <summary>
        /// Used by the ConnectAsync overloads that take no timeout.
        /// </summary>
        readonly static TimeSpan DefaultConnectTimout = TimeSpan.FromSeconds(10);

        readonly ICertificateNameValidator clientCertificateNameValidator;
        readonly ITimer timer;

        public TcpService(ICertificateNameValidator clientCertificateNameValidator, ITimer timer) {
            this.clientCertificateNameValidator = clientCertificateNameValidator;
            this.timer = timer;
        }

        /// <summary>
        /// Port 0 lets the OS pick a free port; the returned server reports the port actually
        /// bound.
        /// </summary>
        public TcpServer StartServer(int port = 0) { return StartServer(new IPEndPoint(IPAddress.Any, port)); }

        public TcpServer StartServer(IPEndPoint localEndPoint) {
            var tcpListener = new TcpListener(localEndPoint);
            // Started before wrapping so TcpServerImpl reads a bound LocalEndpoint.
            tcpListener.Start();
            return new TcpServerImpl(tcpListener);
        }

        /// <exception cref="TaskCanceledException">Thrown when the server is closed while waiting for a client connection.</exception>
        public async Task<TcpStream> AcceptConnectionAsync(TcpServer tcpServer, CancellationToken ct) {
            var temp = TcpServerImpl.From(tcpServer);
            try {
                var tcpClient = await temp.TcpListener.AcceptTcpClientAsync().WithCancellation(ct);
                // With linger on, closing the socket waits up to 3 seconds for unsent data to be
                // sent.
                tcpClient.LingerState = new LingerOption(true, 3);
                var stream = tcpClient.GetStream();
                return TcpStream.CreateServerStream(tcpClient, stream);
            } catch (ObjectDisposedException ode) {
                Log.Debug($"Server is closing while waiting. {ode}");
                throw new TaskCanceledException();
            }
        }

        /// <summary>
        /// Connects to a local endpoint
        /// </summary>
        /// <param name="port">The target port</param>
        public Task<TcpStream> ConnectAsync(int port, CancellationToken ct) { return ConnectAsync(port, DefaultConnectTimout, ct); }

        /// <summary>
        /// Connects to a local endpoint
        /// </summary>
        /// <param name="port">The target port</param>
        /// <param name="timeout">The time to wait for connection before timing out</param>
        public Task<TcpStream> ConnectAsync(int port, TimeSpan timeout, CancellationToken ct) { return ConnectAsync(new IPEndPoint(IPAddress.Loopback, port), timeout, ct); }

        /// <summary>
        /// Connects to a remote endpoint
        /// </summary>
        /// <param name="remoteEndPoint">The target endpoint</param>
        public Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, CancellationToken ct) { return ConnectAsync(remoteEndPoint, DefaultConnectTimout, ct); }

        /// <summary>
        /// Connects to a remote endpoint
        /// </summary>
        /// <param name="remoteEndPoint">The target endpoint</param>
        /// <param name="timeout">The time to wait for connection before timing out</param>
        public async Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct) {

            var tcpClient = new TcpClient();
            await ConnectAsync(tcpClient, remoteEndPoint, timeout, ct);
            
            tcpClient.LingerState = new LingerOption(true, 3);
            var stream = tcpClient.GetStream();

            // The host text passed on is the name as given for a DnsEndPoint, even though the
            // connect used its resolved IP, or the address text for an IPEndPoint.
            switch (remoteEndPoint) {
                case DnsEndPoint dns:
                    return TcpStream.CreateClientStream(clientCertificateNameValidator, tcpClient, stream, dns.Host);
                case IPEndPoint ip:
                    return TcpStream.CreateClientStream(clientCertificateNameValidator, tcpClient, stream, ip.Address.ToString());
                default: throw new ArgumentOutOfRangeException(nameof(remoteEndPoint));
            }
        }

        async Task ConnectAsync(TcpClient tcpClient, EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct) {
            switch (remoteEndPoint) {
                case DnsEndPoint dns:
                    var address = await ResolveHostAsync(dns.Host);
                    await ConnectAsync(tcpClient, address.ToString(), dns.Port, timeout, ct);
                    break;
                case IPEndPoint ip:
                    await ConnectAsync(tcpClient, ip.Address.ToString(), ip.Port, timeout, ct);
                    break;
                default: throw new ArgumentOutOfRangeException(nameof(remoteEndPoint));
            }
        }

        Task ConnectAsync(TcpClient tcpClient, string address, int port, TimeSpan timout, CancellationToken ct) {

            var tcs = new TaskCompletionSource<bool>();
            try {
                // Registered before the timer and BeginConnect so an already-cancelled token
                // settles the task first.
                tcs.TrySetCanceledFrom(ct);
                timer.TriggerAfter(timout, () => TrySetTimoutException(tcs, tcpClient, address, port));
                tcpClient.BeginConnect(address, port, (ar) => {
                    try {
                        // After a timeout or cancel has closed the client, EndConnect throws here,
                        // but the task is already settled, so TrySetException is ignored.
                        tcpClient.EndConnect(ar);
                        tcs.TrySetResult(true);
                    } catch (Exception ex) {
                        tcs.TrySetException(ex);
                    }
                }, null);

                // The registration is disposed once the task finishes in any state, releasing the
                // token's reference to this client.
                var ctr = ct.Register(() => Cancel(tcs, tcpClient));
                tcs.Task.ContinueWith((_) => ctr.Dispose());

            } catch (Exception e) {
                Log.Warn("Error {0}", e);
                tcs.TrySetException(e);
            }
            return tcs.Task;
        }

        static async Task<IPAddress> ResolveHostAsync(string host) {
            try {
                // An IP literal is returned without a DNS lookup.
                if (IPAddress.TryParse(host, out var ip)) return ip;

                // Only the first IPv4 address is used; a host with only IPv6 addresses ends in
                // EndpointNotFoundException.
                ip = (await Dns.GetHostEntryAsync(host))
                    .AddressList.FirstOrDefault((a) => a.AddressFamily == AddressFamily.InterNetwork);

                if (ip == null) throw new EndpointNotFoundException($"Unable to resolve host name {host}");

                return ip;
            } catch (SocketException e) {
                throw new EndpointNotFoundException($"Unable to resolve host name {host}", e);
            }
        }

        static void TrySetTimoutException(TaskCompletionSource<bool> tcs, TcpClient tcpClient, string address, int port) {
            if (tcs.Task.Status != TaskStatus.RanToCompletion && tcs.Task.Status != TaskStatus.Canceled && tcs.Task.Status != TaskStatus.Faulted) {
                var message = $"Timeout for {address}:{port}";
                var exception = new EndpointNotFoundException(message, new TimeoutException(message));
                // Only when the timeout wins is the client closed; the TrySetCanceled inside
                // Cancel then does nothing, so the task stays faulted with the timeout error
                // rather than cancelled.
                if (tcs.TrySetException(exception)) Cancel(tcs, tcpClient);
            }
        }

        static void Cancel(TaskCompletionSource<bool> tcs, TcpClient tcpClient) {
            // When the token fires first, the task ends Cancelled and closing the client aborts
            // the pending connect; a failed close is only logged.
            tcs.TrySetCanceled();
            try { tcpClient.Close(); } catch (Exception e) { Log.Warn("Failed to close cancel tcp client {0}", e.Message); }
        }

    }

}
