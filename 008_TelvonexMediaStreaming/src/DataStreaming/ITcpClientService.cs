/*
 * Opens plain or SSL TCP channels to an address and port from a given source IP address; the SSL
 * variant also takes a callback that validates the server's certificate.
 */
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming.DataStreaming
{
    internal interface ITcpClientService
    {
        Task<IExtendedDataChannel> ConnectTcpChannelAsync(string address, ushort port, IPAddress sourceIpAddress, CancellationToken ct);

        Task<IExtendedDataChannel> ConnectSslTcpChannelAsync(string address, ushort port, IPAddress sourceIpAddress, RemoteCertificateValidationCallback remoteCertificateValidationCallback, CancellationToken ct);
    }
}
