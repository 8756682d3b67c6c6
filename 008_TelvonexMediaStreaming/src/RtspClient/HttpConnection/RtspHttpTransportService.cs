/*
 * Builds a deferred factory for RTSP-over-HTTP data channels from a session and transport
 * configuration. The returned delegate does no network work until it is invoked, and then asks the
 * channel provider for a channel, passing the HTTP parameters and a TCP connect callback that the
 * provider gives to both its GET and POST connectors. The callback opens plain or TLS TCP
 * according to the transport URL's original scheme, while the HTTP parameters always carry an http
 * URL. Connect failures raised as MediaException reach callers as ContactMediaException.
 */
namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient.Private;
using static Telvonex.Core.Logging.Log;

/// <summary>
/// Manages RTSP through HTTP connections.
/// </summary>
internal class RtspHttpTransportService : IRtspHttpTransportService
{
    private readonly ITcpClientService<IRtspTcpClientDataChannel> tcpClientService;
    private readonly IRtspHttpDataChannelProvider rtspHttpDataChannelProvider;

    public RtspHttpTransportService(
        ITcpClientService<IRtspTcpClientDataChannel> tcpClientService,
        IRtspHttpDataChannelProvider rtspHttpDataChannelProvider)
    {
        this.tcpClientService = tcpClientService;
        this.rtspHttpDataChannelProvider = rtspHttpDataChannelProvider;
    }

    public GetRtspDataChannelAsync GetHttpDataChannelProvider(
        RtspSessionConfiguration sessionConfiguration,
        RtspTransportConfiguration transportConfiguration)
    {
        Uri transportUrl = transportConfiguration.TransportUrl;
        string urlScheme = transportUrl.Scheme;
        // Only http and https pass this check, so the scheme tests below fall into exactly one of
        // two branches.
        Parameter.Requires(urlScheme == Uri.UriSchemeHttp || urlScheme == Uri.UriSchemeHttps);
        Info($"Using RTSP transport {transportUrl}");
        // Each call of this callback opens a new TCP connection, so the GET and POST legs do not
        // share a socket.
        GetExtendedDataChannelAsync getTcpChannelAsync = async token =>
        {
            try
            {
                if (urlScheme == Uri.UriSchemeHttp)
                {
                    return await tcpClientService.ConnectTcpChannelAsync(transportUrl,
                        sessionConfiguration.InterfaceId,
                        transportConfiguration.KeepConnectionTimeout,
                        token,
                        transportConfiguration.ProxyAddress);
                }
                else
                {
                    // For https the TCP link is TLS and uses the configured certificate validation
                    // callback, even though the HTTP requests sent over it use the http URL.
                    return await tcpClientService.ConnectSslTcpChannelAsync(transportUrl,
                        sessionConfiguration.InterfaceId,
                        transportConfiguration.RemoteCertificateValidationCallback,
                        transportConfiguration.KeepConnectionTimeout,
                        token);
                }
            }
            catch (MediaException e)
            {
                // Wrapping tags the failure as a failure to reach the device; exceptions that are
                // not MediaException pass through unchanged.
                throw new ContactMediaException("Could not connect TCP channel.", e);
            }
        };

        // Forcing usage of HTTP, even if HTTPS was used by the provided URL.
        Uri httpUrl = GetHttpUrl(transportUrl);

        HttpParameters parameters = new HttpParameters(httpUrl,
            sessionConfiguration.UserAgentName,
            sessionConfiguration.Credentials,
            sessionConfiguration.AllowBasicAuthentication,
            sessionConfiguration.CustomAuthenticationHeader,
            transportConfiguration.AdditionalHeaders,
            transportConfiguration.HttpPostContentLength);
        // Each invocation asks the provider for a new GET/POST channel pair built from the same
        // captured parameters and callback.
        return async token => await rtspHttpDataChannelProvider
            .GetRtspHttpDataChannelAsync(parameters,
            getTcpChannelAsync,
            sessionConfiguration.UseCarelessMode,
            token);
    }

    /// <summary>
    /// Forcing usage of HTTP and port 80, as HTTPS is currently not working.
    /// Port 80 is also default for SDK.
    /// </summary>
    private static Uri GetHttpUrl(Uri transportUrl)
    {
        switch (transportUrl.Scheme)
        {
            case "http":
                return transportUrl;
            case "https":
                UriBuilder httpUriBuilder = new UriBuilder(transportUrl)
                {
                    Scheme = Uri.UriSchemeHttp,
                    Port = transportUrl.Port == 443 ? 80 : transportUrl.Port,
                };
                return httpUriBuilder.Uri;
            default:
                throw Asserter.FailException(FormattableString.Invariant($"Invalid URL scheme: {transportUrl.Scheme}"));
        }
    }
}
