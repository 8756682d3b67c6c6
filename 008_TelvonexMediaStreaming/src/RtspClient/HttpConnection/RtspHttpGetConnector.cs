/*
 * Opens the HTTP GET half of an RTSP-over-HTTP tunnel. It gets a TCP channel from the supplied
 * delegate and writes a GET request carrying the session cookie, the RTSP MIME Accept header,
 * authentication headers and any extra headers, then reads the response without a body. A 200
 * hands the open channel to the caller. A 401, when a user name and password are present, stores
 * the WWW-Authenticate challenges in the authentication service and retries once on a new channel
 * with a freshly built request. Every other outcome disposes the channel and throws.
 */
using System.Net.NetworkInformation;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal class RtspHttpGetConnector : RtspHttpConnector, IRtspHttpGetConnector {

    private readonly IHttpResponseReader httpResponseReader;
    /// <summary>
    /// Receives the parsed 401 challenges in SetUpAuthenticator before the single authorized retry.
    /// </summary>
    private readonly IAuthenticationService authenticationService;
    private readonly IAuthenticationHeaderProvider authenticationHeaderProvider;

    public RtspHttpGetConnector(
        IHttpResponseReader httpResponseReader,
        IAuthenticationService authenticationService,
        IAuthenticationHeaderProvider authenticationHeaderProvider,
        IHttpProxyService httpProxyService)
        : base(
            httpProxyService)
    {

        this.httpResponseReader = httpResponseReader;
        this.authenticationService = authenticationService;
        this.authenticationHeaderProvider = authenticationHeaderProvider;
    }

    public override async Task<IExtendedDataChannel> ConnectAsync(HttpParameters parameters, string sessionCookie, GetExtendedDataChannelAsync getTcpChannelAsync, CancellationToken ct) {
        // Forwards with careless mode off, so WWW-Authenticate headers are parsed in the default
        // way.
        return await ConnectAsync(
           parameters,
           sessionCookie,
           getTcpChannelAsync,
           false,
           ct);
    }

    public override async Task<IExtendedDataChannel> ConnectAsync(
        HttpParameters parameters,
        string sessionCookie, 
        GetExtendedDataChannelAsync getTcpChannelAsync, 
        bool useCarelessMode, CancellationToken ct)
    {
        Log.Debug($"Connecting HTTP GET channel {parameters.Url}");

        // Declared outside the try so the catch can dispose a channel that was obtained before a
        // later step failed; it stays null if the delegate itself throws.
        IExtendedDataChannel? httpGetDataChannel = null;
        try {
            httpGetDataChannel = await getTcpChannelAsync(ct);

            HttpResponse response = await GetHttpResponseAsync(httpGetDataChannel, CreateHttpRequest(parameters, sessionCookie), ct);

            switch (response.StatusCode) {

                case 200:
                    Log.Debug("HTTP response: OK");
                    return httpGetDataChannel;

                case 401:
                    Log.Debug("HTTP response: Unauthorized");
                    // With credentials, the first channel is closed and the retry asks
                    // getTcpChannelAsync for a new one, so the authorized request never travels on
                    // the rejected connection.
                    if (GetAreCredentialsAvailable(parameters)) {
                        httpGetDataChannel.Dispose();
                        SetUpAuthenticator(response, parameters, useCarelessMode);
                        // There is only one retry, because ConnectAuthorizedAsync treats a second
                        // 401 as final instead of setting up the challenges again.
                        return await ConnectAuthorizedAsync(parameters,sessionCookie, getTcpChannelAsync, ct);
                    }
                    else {
                        // A 401 with missing credentials, or with an empty user name or password,
                        // ends here with no retry.
                        throw new UnauthorizedAccessMediaException($"Could not connect to {parameters.Url} because of invalid credentials.");
                    }

                default:
                    throw new HttpMediaException($"Unexpected HTTP response code {response.StatusCode} received from {parameters.Url}");
            }
        }
        catch (Exception e) when (e.IsNotFatal()) {
            //Errors are only thrown if an http get connection cannot be established.
            httpGetDataChannel?.Dispose();
            // Rethrows the original exception with its stack after disposal. The filter lets fatal
            // exceptions skip the disposal.
            throw;
        }
    }

    private HttpRequest CreateHttpRequest(HttpParameters parameters, string sessionCookie) {
        HttpRequestHeaders headers = new HttpRequestHeaders {
            Accept = RtspHttpMimeType
        };

        HttpRequest request = CreateHttpRequest(HttpMethod.Get, parameters, headers, sessionCookie);
        // Authentication headers are added after the base request exists because GetHeaders takes
        // that request as input.
        request = request.AppendHeaders(authenticationHeaderProvider.GetHeaders(parameters, request));

        if (parameters.AdditionalHeaders.Any()) {
            request = request.AppendHeaders(GetAdditionalHeaders(parameters.AdditionalHeaders));
        }

        return request;
    }


    private async Task<HttpResponse> GetHttpResponseAsync(IDataChannel dataChannel, HttpRequest httpRequest, CancellationToken ct) {
        try {
            // Only header bytes are written, since this GET sends no body.
            await dataChannel.WriteAsync(httpRequest.GetMessageHeaderBytes(), ct);
            // Reads the status line and headers only, with no body.
            return await httpResponseReader.ReadResponseExcludingBodyAsync(dataChannel.ReadAsync, ct);
        }
        catch (NetworkMediaException e) {
            throw new NetworkMediaException($"Could not set up HTTP GET channel {httpRequest.Uri}.", e);

        }
        catch (HttpMediaException e) {
            throw new HttpMediaException($"Could not set up HTTP GET channel {httpRequest.Uri}.", e);
        }
    }

    private async Task<IExtendedDataChannel> ConnectAuthorizedAsync(
        HttpParameters parameters,
        string sessionCookie, 
        GetExtendedDataChannelAsync getTcpChannelAsync, CancellationToken ct) {

        // Precondition: this method is reached only from the 401 branch after the same credentials
        // check.
        Asserter.Requires(GetAreCredentialsAvailable(parameters));

        IExtendedDataChannel? httpGetDataChannel = null;
        try {
            httpGetDataChannel = await getTcpChannelAsync(ct);
            HttpResponse response = await GetHttpResponseAsync(httpGetDataChannel, CreateHttpRequest(parameters, sessionCookie), ct);

            switch (response.StatusCode) {

                case 200:
                    Log.Debug("HTTP response: OK");
                    return httpGetDataChannel;

                case 401:
                    // A 401 after the challenges were applied means the server rejected the
                    // supplied credentials.
                    throw new UnauthorizedAccessMediaException($"Could not connect to {parameters.Url} because of invalid credentials.");

                default:
                    throw new HttpMediaException($"Unexpected HTTP response code {response.StatusCode} received from {parameters.Url}");
            }
        }
        catch (Exception e) when (e.IsNotFatal()) {
            httpGetDataChannel?.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Parses the 401's WWW-Authenticate value and stores its challenges in authenticationService.
    /// They are keyed by the URL's scheme, host and port plus the user name. useCarelessMode is
    /// passed straight to Parse.
    /// </summary>
    void SetUpAuthenticator(HttpResponse unauthorizedResponse, HttpParameters parameters, bool useCarelessMode) {
        try
        {
            string? wwwAuthenticateHeaderValue = unauthorizedResponse.WwwAuthenticate;
            if (wwwAuthenticateHeaderValue == null) {
                // This HttpMediaException is not caught here and reaches the caller's catch, which
                // disposes the channel.
                throw new HttpMediaException("Missing WWW-Authenticate header in HTTP response.");
            }

            WwwAuthenticateHeader wwwAuthenticateHeader = WwwAuthenticateHeader.Parse(wwwAuthenticateHeaderValue, useCarelessMode);

            Uri uri = parameters.Url;
            var resourceHost = new ResourceHost(uri.Scheme, uri.Host, uri.Port);
            authenticationService.SetChallenges(resourceHost, parameters.Credentials.UserName, wwwAuthenticateHeader.Challenges);
        }
        catch (AuthenticationException e) {
            // Only AuthenticationException is turned into an AuthenticationMediaException.
            throw new AuthenticationMediaException($"Failed to create an authorized {ToString()}.", e);
        }
    }

    private static bool GetAreCredentialsAvailable(HttpParameters parameters) {
        var credentials = parameters.Credentials;
        // Returns true only when both values are non-empty. For example, user "a" with an empty
        // password returns false, so a 401 goes straight to the unauthorized exception.
        return (credentials != null && !string.IsNullOrEmpty(credentials.UserName) && !string.IsNullOrEmpty(credentials.Password));
    }
}
