using Telvonex.RemoteAccess.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Proxy.Private
{
    /// <summary>
    /// Entry point for processing proxied client connections
    /// </summary>
    internal interface IProxyConnection
    {
        /// <summary>
        /// Creates a tunnel for the HTTP request headers data and sends response back to client
        /// </summary>
        /// <param name="tcpClient">Client requesting information</param>
        Task ProcessConnectionAsync(ITcpClient tcpClient, CancellationToken ct);

        /// <summary>
        /// An overload that takes the command from the caller instead of reading it from the client
        /// stream.
        /// </summary>
        Task ProcessConnectionAsync(ITcpClient tcpClient,string command, CancellationToken ct);
    }
}
