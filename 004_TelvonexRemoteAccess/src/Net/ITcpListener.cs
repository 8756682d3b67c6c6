/*
 * Abstracts a TCP listener that exposes its socket and local endpoint. Start and Stop control it,
 * and accepted connections come back as raw TcpClient objects, synchronously or asynchronously.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal interface ITcpListener
    {
        Socket Server { get; }

        IPEndPoint LocalIpEndpoint { get; }

        /// <summary>
        /// Start listener
        /// </summary>
        void Start();

        /// <summary>
        /// Close Connection
        /// </summary>
        void Stop();

        TcpClient AcceptTcpClient();

        Task<TcpClient> AcceptTcpClientAsync();
    }
}
