/*
 * Opens the data channel for a request by looking at the scheme of the connection address, which
 * is the proxy URL when one is used, otherwise the resource URI. HTTPS goes through the TCP client
 * service's SSL connect and needs a certificate validation callback, HTTP uses a plain TCP
 * connect, and any other scheme fails through the asserter.
 */
namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    using System;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.DataStreaming;

    internal class DataChannelService : IDataChannelService
    {
        private readonly ITcpClientService<TcpClientDataChannel> tcpClientService;

        public DataChannelService(ITcpClientService<TcpClientDataChannel> tcpClientService)
        {
            this.tcpClientService = tcpClientService;
        }

        public async Task<IExtendedDataChannel> GetDataChannelAsync(Uri connectionAddress, string interfaceId, RemoteCertificateValidationCallback certificateValidationCallback, TimeSpan keepConnectionTimeout, CancellationToken ct)
        {
            if (connectionAddress.Scheme == Uri.UriSchemeHttps)
            {
                // A null callback is rejected here, before any connection is attempted.
                Parameter.Requires(certificateValidationCallback != null);
                return await this.tcpClientService.ConnectSslTcpChannelAsync(connectionAddress, interfaceId, certificateValidationCallback, keepConnectionTimeout, ct);
            }

            if (connectionAddress.Scheme == Uri.UriSchemeHttp)
            {
                return await this.tcpClientService.ConnectTcpChannelAsync(connectionAddress, interfaceId, keepConnectionTimeout, ct, null);
            }

            throw Asserter.FailException("Unsupported scheme {0}.", connectionAddress.Scheme);
        }
    }
}
