namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.RtspClient.Rtp;

/// <summary>
/// This class is responsible for setting up a HTTP POST channel over TCP.
/// </summary>
internal class RtspHttpPostConnector : RtspHttpConnector, IRtspHttpPostConnector
{
    private readonly IAuthenticationHeaderProvider authenticationHeaderProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="RtspHttpPostConnector"/> class.
    /// </summary>
    /// <param name="authenticationHeaderProvider">Authentication header provider.</param>
    /// <param name="httpProxyService">Service retrieving HTTP proxy address.</param>
    public RtspHttpPostConnector(IAuthenticationHeaderProvider authenticationHeaderProvider,
        IHttpProxyService httpProxyService)
        : base(httpProxyService)
    {
        this.authenticationHeaderProvider = authenticationHeaderProvider;
    }

    /// <summary>
    /// Create the HTTP POST channel.
    /// </summary>
    /// <remarks>
    /// Includes a message with default content length. This message should never be sent,
    /// just needed because apparently Telvonex cameras don't accept missing content length header.
    /// </remarks>
    /// <param name="parameters">HTTP parameters.</param>
    /// <param name="sessionCookie">Session cookie.</param>
    /// <param name="getTcpChannelAsync">Get TCP channel callback.</param>
    /// <param name="ct">Cancellation token.</param>
    public override async Task<IExtendedDataChannel> ConnectAsync(
        HttpParameters parameters,
        string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        CancellationToken ct)
    {
	    // This overload always connects with careless mode off.
	    return await ConnectAsync(parameters, sessionCookie, getTcpChannelAsync, false, ct);
    }

    /// <summary>
    /// Create the HTTP POST channel.
    /// </summary>
    /// <remarks>
    /// Includes a message with default content length. This message should never be sent,
    /// just needed because apparently Telvonex cameras don't accept missing content length header.
    /// </remarks>
    /// <param name="parameters">HTTP parameters.</param>
    /// <param name="sessionCookie">Session cookie.</param>
    /// <param name="getTcpChannelAsync">Get TCP channel callback.</param>
    /// <param name="useCarelessMode">
    /// Indicates whether device streaming tweaks should be activated
    /// prior to setup.
    /// </param>
    /// <param name="ct">Cancellation token.</param>
    public override async Task<IExtendedDataChannel> ConnectAsync(
        HttpParameters parameters,
        string sessionCookie,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        bool useCarelessMode,
        CancellationToken ct)
    {
        Log.Debug("Connecting HTTP POST channel {0}", parameters.Url);

        IExtendedDataChannel? httpGetDataChannel = null;
        try
        {
            // Each POST request gets its own new TCP channel from the callback, separate from the
            // GET channel.
            httpGetDataChannel = await getTcpChannelAsync(ct);

            HttpRequest request = CreateHttpRequest(parameters, sessionCookie);

            try
            {
                // Only the header is written; the body is left open so later base64 writes stream
                // into it up to the announced content length.
                await httpGetDataChannel.WriteAsync(request.GetMessageHeaderBytes(), ct);
            }
            catch (NetworkMediaException e)
            {
                // Network failures are rewrapped with the URL; other exceptions pass through
                // unchanged to the cleanup below.
                throw new NetworkMediaException(string.Format(CultureInfo.InvariantCulture, "Could not set up HTTP POST channel {0}.", parameters.Url), e);
            }

            return httpGetDataChannel;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // The channel is disposed on any non-fatal failure, including the rewrapped one, so a
            // half-opened POST connection is never leaked.
            httpGetDataChannel?.Dispose();
            throw;
        }
    }

    private HttpRequest CreateHttpRequest(HttpParameters parameters, string sessionCookie)
    {
        // A fixed past expiry date marks the response as already stale so intermediaries do not
        // cache the tunnel.
        HttpRequestHeaders headers = new HttpRequestHeaders
        {
            ContentType = RtspHttpConnector.RtspHttpMimeType,
            Expires = "Mon, 27 May 1974 20:35:00 CET"
        };

        // A content length header is always sent, taken from the parameters, because the tunnel
        // body has no natural end.
        headers.SetValue(HttpMessage.ContentLengthHeaderName, parameters.HttpPostContentLength.ToString(CultureInfo.InvariantCulture));

        HttpRequest rtspTunnelingPostRequest = CreateHttpRequest(HttpMethod.Post, parameters, headers, sessionCookie);
        // Authentication headers are computed from the request built so far, so they are appended
        // after the base headers and before the additional ones.
        rtspTunnelingPostRequest = rtspTunnelingPostRequest.AppendHeaders(authenticationHeaderProvider.GetHeaders(parameters, rtspTunnelingPostRequest));

        if (parameters.AdditionalHeaders.Any())
        {
            rtspTunnelingPostRequest = rtspTunnelingPostRequest.AppendHeaders(GetAdditionalHeaders(parameters.AdditionalHeaders));
        }

        return rtspTunnelingPostRequest;
    }
}
