/*
 * Holds the settings for posting audio to a device's transmit endpoint and turns them into HTTP
 * request parameters. The constructor fills in a default for any timeout left null.
 * GetConnectionParameters calls the virtual BuildUri and pairs that URI with headers built from
 * the content type, keep-alive, no-cache, the user agent and an optional content length.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Protocols.Http;
using System.Globalization;
using UriBuilder = System.UriBuilder;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

public class ConnectionBehavior
{
    protected const string TransmitCgiPath = @"telvonex-cgi/audio/transmit.cgi";

    /// <summary>
    /// These defaults are used when the matching constructor argument is null: 100 ms for the
    /// response, 5 s for the connect and 4 s for the keep-connection timeout.
    /// </summary>
    private static readonly TimeSpan DefaultResponseTimeout = TimeSpan.FromMilliseconds(100);
    private static readonly TimeSpan DefaultConnectTimeout = TimeSpan.FromSeconds(5);
    private static readonly TimeSpan DefaultKeepConnectionTimeout = TimeSpan.FromSeconds(4);

    /// <summary>
    /// This is only read by GetAdditionalHeaders, and null means no Content-Length header is sent.
    /// </summary>
    private readonly uint? contentLength;

    public ConnectionBehavior(AuthenticationParameters authenticationParameters,
        string address,
        ushort port = 80,
        string? interfaceId = null,
        TimeSpan? responseTimeout = null,
        TimeSpan? connectTimeout = null,
        TimeSpan? keepConnectionTimeout = null,
        string? userAgent = null,
        string? proxyAddress = null,
        uint? contentLength = null,
        TransmitAudioParameters? transmitAudioParameters = null
        )
    {
        Parameter.RequiresNotNullOrWhiteSpace(address);

        this.contentLength = contentLength;
        this.AuthenticationParameters = authenticationParameters;
        this.Address = address;
        this.Port = port;
        this.InterfaceId = interfaceId;
        // The ??= steps give each null timeout its default, so the .Value reads below cannot fail;
        // a null connectTimeout, for example, becomes 5 seconds.
        responseTimeout ??= DefaultResponseTimeout;
        connectTimeout ??= DefaultConnectTimeout;
        keepConnectionTimeout ??= DefaultKeepConnectionTimeout;
        this.ResponseTimeout = responseTimeout.Value;
        this.ConnectTimeout = connectTimeout.Value;
        this.KeepConnectionTimeout = keepConnectionTimeout.Value;
        this.UserAgent = userAgent;
        this.ProxyAddress = proxyAddress;
        this.TransmitAudioParameters = transmitAudioParameters;
    }

    internal AuthenticationParameters AuthenticationParameters { get; }

    internal string Address { get; private set; }

    internal ushort Port { get; private set; }

    internal string? InterfaceId { get; private set; }

    internal TimeSpan ResponseTimeout { get; private set; }

    internal TimeSpan ConnectTimeout { get; private set; }

    internal TimeSpan KeepConnectionTimeout { get; private set; }

    internal string? UserAgent { get; private set; }

    internal string? ProxyAddress { get; private set; }

    internal TransmitAudioParameters? TransmitAudioParameters { get; private set; }

    internal HttpConnectionParameters GetConnectionParameters()
    {
        var uri = this.BuildUri();
        return this.GetConnectionParameters(uri);
    }

    protected virtual Uri BuildUri()
    {
        var uriBuilder = new UriBuilder(Uri.UriSchemeHttp, this.Address, this.Port, TransmitCgiPath);

        if (this.TransmitAudioParameters != null)
        {
            uriBuilder.Query = this.TransmitAudioParameters.GetTransmitParamsQueryString();
        }
        else
        {
            uriBuilder.Query = "audiotransmitmode=live";
        }

        return uriBuilder.Uri;
    }

    private HttpConnectionParameters GetConnectionParameters(Uri uri)
    {
        // This is always a POST with no body set here, and HttpConnectionParameters supplies
        // HTTP/1.1 and careless mode off by default.
        return new HttpConnectionParameters(
            HttpMethod.Post,
            uri,
            additionalHeaders: this.GetAdditionalHeaders(),
            authenticationParameters: this.AuthenticationParameters,
            interfaceId: this.InterfaceId,
            proxyAddress: this.ProxyAddress
        );
    }

    private HttpRequestHeaders GetAdditionalHeaders()
    {
        var additionalHeaders = new HttpRequestHeaders
        {
            ContentType = "audio/telvonex-mulaw-128",
            Connection = HttpRequestHeaders.ConnectionHeader.KeepAlive,
            CacheControl = HttpRequestHeaders.CacheControlHeader.NoCache,
            UserAgent = this.UserAgent
        };

        // Only null leaves the header out; a length of 0 is still written as "0".
        if (this.contentLength != null)
        {
            additionalHeaders.ContentLength = this.contentLength.Value.ToString(CultureInfo.InvariantCulture);
        }

        // Under HTTP/1.1, this asks the server to confirm before the request body is sent.
        additionalHeaders.Add(@"Expect", @"100-continue");

        return additionalHeaders;
    }
}
