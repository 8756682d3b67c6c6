/*
 * Opens the raw connection for an HTTP request by the connection address scheme: https gets a TLS
 * channel, http a plain TCP channel, and any other scheme fails with HttpMediaException.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Using ---

    using System;
    using System.Net.Security;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;

    #endregion

    internal class DataChannelService : IDataChannelService
    {
        #region --- Fields ---

        private readonly ITcpClientService<TcpClientDataChannel> tcpClientService;

        #endregion

        #region --- Constructors and Destructors ---

        public DataChannelService(ITcpClientService<TcpClientDataChannel> tcpClientService)
        {
            this.tcpClientService = tcpClientService;
        }

        #endregion

        #region --- Methods ---

        public async Task<IExtendedDataChannel> GetDataChannelAsync(
            Uri connectionAddress,
            string interfaceId,
            RemoteCertificateValidationCallback certificateValidationCallback,
            TimeSpan keepConnectionTimeout,
            CancellationToken ct)
        {
            // For https a non-null certificate validation callback is a precondition. The callback
            // and the keep-connection timeout are passed straight to the TCP client service.
            if (connectionAddress.Scheme == Uri.UriSchemeHttps)
            {
                Parameter.Requires(certificateValidationCallback != null);

                return await tcpClientService
                    .ConnectSslTcpChannelAsync(connectionAddress, interfaceId, certificateValidationCallback, keepConnectionTimeout, ct);
            }

            if (connectionAddress.Scheme == Uri.UriSchemeHttp)
            {
                return await tcpClientService
                    .ConnectTcpChannelAsync(connectionAddress, interfaceId, keepConnectionTimeout, ct);
            }

            // Schemes are compared against the exact strings "http" and "https", so an "ftp"
            // address, for example, ends here.
            throw new HttpMediaException("Unsupported scheme " + connectionAddress.Scheme + ".");
        }

        #endregion
    }
}
