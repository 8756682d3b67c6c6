/*
 * Wraps an already-started TcpListener as a TcpServer handle, caching at construction the endpoint
 * clients should dial, where a wildcard bind is reported as loopback on the same port. Disposal
 * stops the listener at most once, and the static From cast lets the service layer get the
 * listener back from a base-typed handle.
 */
using System.Net;
using System.Net.Sockets;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Private.Common.Net.Tcp {
    internal sealed class TcpServerImpl : TcpServer {

        readonly IPEndPoint localEndPoint;
        bool isDisposed;

        public TcpServerImpl(TcpListener tcpListener) {
            TcpListener = tcpListener;
            // Must follow the TcpListener assignment, which GetLocalEndpoint reads; the listener
            // must already be started so a requested port 0 has become the real port.
            localEndPoint = GetLocalEndpoint();
        }

        public TcpListener TcpListener { get; private set; }
        public override IPEndPoint LocalEndPoint { get { return localEndPoint; } }

        public static TcpServerImpl From(TcpServer tcpServer) { return (TcpServerImpl)tcpServer; }

        public override string ToString() {  return TcpListener.LocalEndpoint.ToString(); }

        protected override void Dispose(bool disposing) {
            if (!isDisposed && disposing) TcpListener.Stop();
            isDisposed = true;
        }

        IPEndPoint GetLocalEndpoint() {

            var ep = (IPEndPoint)TcpListener.LocalEndpoint;

            if (ep.Address.ToString() == IPAddress.Any.ToString())
                ep = new IPEndPoint(IPAddress.Loopback, ep.Port);

            return ep;
        }
    }
}
