namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// Establishes an RTSP through HTTP data channel for exchange of RTSP messages.
/// </summary>
internal class RtspHttpDataChannelProvider : IRtspHttpDataChannelProvider
{
    private readonly IRtspHttpConnector rtspHttpGetConnector;
    private readonly IRtspHttpConnector rtspHttpPostConnector;

    /// <summary>
    /// Initializes a new instance of the <see cref="RtspHttpDataChannelProvider"/>.
    /// </summary>
    /// <param name="rtspHttpGetConnector">Connector for HTTP GET.</param>
    /// <param name="rtspHttpPostConnector">Connector for HTTP POST.</param>
    public RtspHttpDataChannelProvider(IRtspHttpGetConnector rtspHttpGetConnector,
        IRtspHttpPostConnector rtspHttpPostConnector)
    {
        this.rtspHttpGetConnector = rtspHttpGetConnector;
        this.rtspHttpPostConnector = rtspHttpPostConnector;
    }

    /// <summary>
    /// Connect an RTSP through HTTP TCP channel.
    /// </summary>
    /// <param name="parameters">HTTP connection parameters.</param>
    /// <param name="getTcpChannelAsync">
    /// Callback method to retrieve a TCP channel.
    /// A new TCP channel is created and used for each HTTP GET and POST requests.
    /// </param>
    /// <param name="useCarelessMode">
    /// Indicates whether device streaming tweaks should be activated
    /// prior to setup.
    /// </param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>RTSP data channel object, owning the HTTP GET and POST channels.</returns>
    public async Task<IRtspDataChannel> GetRtspHttpDataChannelAsync(
        HttpParameters parameters,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        bool useCarelessMode,
        CancellationToken ct)
    {
        // One cookie is shared by the GET and POST requests so the server can pair them as one
        // tunnel; format "N" gives 32 hex digits without dashes.
        string sessionCookie = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        IExtendedDataChannel? httpGetConnectionResult = null;

        try
        {
            // GET is connected before POST; the order matters for cleanup below, as only the GET
            // channel exists if the POST connect fails.
            httpGetConnectionResult = await rtspHttpGetConnector.ConnectAsync(parameters, sessionCookie, getTcpChannelAsync, useCarelessMode, ct);
            var httpPostConnectionResult = await rtspHttpPostConnector.ConnectAsync(parameters, sessionCookie, getTcpChannelAsync, useCarelessMode, ct);
            return new RtspHttpDataChannel(httpGetConnectionResult, httpPostConnectionResult, useCarelessMode);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Once construction has not happened, no one else owns the GET channel, so it is
            // closed here before rethrowing; fatal exceptions skip this cleanup.
            httpGetConnectionResult?.Dispose();
            throw;
        }
    }
}
