/*
 * Builds the authentication headers for one HTTP request of the tunnelled connection. GetHeaders
 * picks a single source in fixed priority: a custom header from the parameters wins over
 * credentials, and with neither it returns an empty header set. With credentials, the
 * authentication service is asked for an Authorization value for the request's method and URI on
 * the target scheme, host and port. Authentication exceptions from the service are rethrown as an
 * unauthorized-access media exception.
 */
using System;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal class AuthenticationHeaderProvider : IAuthenticationHeaderProvider
{
    private readonly IAuthenticationService authenticationService;

    public AuthenticationHeaderProvider(IAuthenticationService authenticationService)
    {
        this.authenticationService = authenticationService;
    }

    public HttpRequestHeaders GetHeaders(HttpParameters parameters, HttpRequest httpRequest)
    {
        // The custom header is checked first, so credentials supplied alongside it are ignored.
        if (parameters.CustomAuthenticationHeader is not null)
        {
            return GetCustomAuthenticationHeaders(parameters);
        }

        if (parameters.Credentials is not null)
        {
            return GetAuthenticationHeaders(parameters, httpRequest);
        }

        return new HttpRequestHeaders();
    }

    private static HttpRequestHeaders GetCustomAuthenticationHeaders(HttpParameters parameters)
    {
        var headers = new HttpRequestHeaders();

        var customAuthenticationHeader = parameters.CustomAuthenticationHeader!.Value;
        headers.Add(customAuthenticationHeader.Key, customAuthenticationHeader.Value);

        return headers;
    }

    private HttpRequestHeaders GetAuthenticationHeaders(HttpParameters parameters, HttpRequest httpRequest)
    {
        var requestHeaders = new HttpRequestHeaders();
        var resourceHost = new ResourceHost(parameters.Url.Scheme, parameters.Url.Host, parameters.Url.Port);
        IAuthorizationHeader? authorizationHeader;

        try
        {
            authorizationHeader = authenticationService.TryGenerateAuthorizationHeader(resourceHost,
                httpRequest.Method.ToText(), httpRequest.Uri, parameters.Credentials!,
                parameters.AllowBasicAuthentication);
        }
        catch (AuthenticationException authException)
        {
            // The service's exception is kept as the inner exception, so the cause of the
            // challenge failure stays reachable.
            throw new UnauthorizedAccessMediaException(
                FormattableString.Invariant(
                    $"Cannot use authentication challenge from {resourceHost.Address}."), authException);
        }

        // A null header from the service leaves the request without Authorization instead of
        // failing.
        if (authorizationHeader != null)
        {
            requestHeaders.Authorization = authorizationHeader.ToText();
        }

        return requestHeaders;
    }
}
