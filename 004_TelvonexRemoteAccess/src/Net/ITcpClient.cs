/*
 * Abstracts a TCP client: bind a local endpoint, connect asynchronously, get its stream as an
 * IStreamWrapper, and close the write side or the whole connection.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal interface ITcpClient
    {
        IPEndPoint LocalIpEndPoint { get; }

        Task ConnectAsync(IPEndPoint ipEndPoint, CancellationToken ct);

        IStreamWrapper GetStream();

        void Bind(IPEndPoint endPoint);

        void CloseWrite();

        void Close();
    }
}
