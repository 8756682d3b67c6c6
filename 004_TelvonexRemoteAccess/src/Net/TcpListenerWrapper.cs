/*
 * A TcpListener bound to every IPv4 interface on the given port, exposed through ITcpListener by
 * explicit members that forward to the base methods.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal class TcpListenerWrapper : TcpListener, ITcpListener
    {
        public TcpListenerWrapper(int port)
            : base(IPAddress.Any, port)
        {
        }

        /// <summary>
        /// Null when LocalEndpoint is not an IPEndPoint.
        /// </summary>
        public IPEndPoint LocalIpEndpoint => LocalEndpoint as IPEndPoint;

        Socket ITcpListener.Server => Server;

        void ITcpListener.Start()
        {
            Start();
        }

        void ITcpListener.Stop()
        {
            Stop();
        }

        TcpClient ITcpListener.AcceptTcpClient()
        {
            return AcceptTcpClient();
        }

        Task<TcpClient> ITcpListener.AcceptTcpClientAsync()
        {
            return AcceptTcpClientAsync();
        }
    }
}
