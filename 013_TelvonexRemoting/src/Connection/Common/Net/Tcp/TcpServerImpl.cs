/*
 * Wraps a started TcpListener as a TcpServer. The endpoint is computed once at construction, and a
 * wildcard IPv4 address is replaced by loopback so callers get an address they can connect to.
 * Disposing stops the listener only on the first explicit dispose.
 */
using System.Net;
using System.Net.Sockets;
using Telvonex.Remoting.Common.Net;

namespace Telvonex.Remoting.Connection.Common.Net.Tcp
{
    internal sealed class TcpServerImpl : TcpServer
    {
        private readonly IPEndPoint localEndPoint;
        private bool isDisposed;

        public TcpServerImpl(TcpListener tcpListener)
        {
            TcpListener = tcpListener;
            localEndPoint = GetLocalEndpoint();
        }

        public TcpListener TcpListener { get; private set; }

        public override IPEndPoint LocalEndPoint => localEndPoint;

        /// <summary>
        /// A plain cast, so passing any other TcpServer subtype throws InvalidCastException.
        /// </summary>
        public static TcpServerImpl From(TcpServer tcpServer)
        {
            return (TcpServerImpl)tcpServer;
        }

        public override string ToString()
        {
            return TcpListener.LocalEndpoint.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed && disposing)
            {
                TcpListener.Stop();
            }

            isDisposed = true;
        }

        private IPEndPoint GetLocalEndpoint()
        {
            IPEndPoint endPoint = (IPEndPoint)TcpListener.LocalEndpoint;
            if (endPoint.Address.ToString() == IPAddress.Any.ToString())
            {
                return new IPEndPoint(IPAddress.Loopback, endPoint.Port);
            }

            return endPoint;
        }
    }
}
