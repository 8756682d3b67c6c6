/*
 * Turns an RTSP transport configuration into a deferred TCP connection factory. The returned
 * delegate connects only when it is invoked, using the session's interface ID and the transport's
 * keep-connection timeout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Private;

internal class RtspTcpTransportService : IRtspTcpTransportService
{
    private const int DefaultRtspPort = 554;
    private readonly ITcpClientService<IRtspTcpClientDataChannel> tcpClientService;

    public RtspTcpTransportService(ITcpClientService<IRtspTcpClientDataChannel> tcpClientService)
    {
        this.tcpClientService = tcpClientService;
    }

    public GetRtspDataChannelAsync GetDataChannelProvider(
        RtspSessionConfiguration sessionConfiguration,
        RtspTransportConfiguration transportConfiguration)
    {
        var uri = transportConfiguration.TransportUrl;
        // Only the scheme, host and port are kept, so any path is dropped. When Port reports -1,
        // the default 554 is used instead.
        var transportUrlWithValidPort =
            new UriBuilder(uri.Scheme, uri.Host, uri.Port == -1 ? DefaultRtspPort : uri.Port).Uri;

        Parameter.Requires(uri.Scheme == "rtsp");

        async Task<IRtspDataChannel> TransportProvider(CancellationToken token)
        {
            try
            {
                return await tcpClientService.ConnectTcpChannelAsync(transportUrlWithValidPort,
                    sessionConfiguration.InterfaceId,
                    transportConfiguration.KeepConnectionTimeout, token);
            }
            catch (NetworkMediaException exception)
            {
                // Network failures during the connect are rewrapped as a contact failure, with the
                // original kept as the inner exception.
                throw new ContactMediaException("Could not connect TCP channel.", exception);
            }
        }

        return new GetRtspDataChannelAsync(TransportProvider);
    }
}
