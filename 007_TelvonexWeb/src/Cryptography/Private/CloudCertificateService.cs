/*
 * Requests a self-signed certificate from the account web service. It sends a GET to the
 * CreateCertificate path with the caller's token credentials, a User-Agent header and the shared
 * HTTP timeout, and returns the deserialized response.
 */
namespace Telvonex.Web.Cryptography.Private;

using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

internal class CloudCertificateService : ICloudCertificateService
{
    private const string CreateCertificateUrl = "/1.0/Client/CreateCertificate";
    private const string UserAgentHeader = "User-Agent";

    private readonly IAccwsJsonClient accwsJsonClient;
    /// <summary>
    /// Static and reassigned by every constructor, so all instances send the user agent of the most
    /// recently constructed one.
    /// </summary>
    private static string userAgent;

    public CloudCertificateService(IAccwsJsonClient accwsJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
    {
        this.accwsJsonClient = accwsJsonClient;
        userAgent = webUserAgentConfiguration.GetUserAgent();
    }

    public async Task<SelfSignedCertificate> CreateCertificateAsync(TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(credentials);

        var commonRequestHeaders = GetCommonHeaders();
        var certificateResponse = await accwsJsonClient.GetAsync<SelfSignedCertificate>(CreateCertificateUrl, credentials, commonRequestHeaders, HttpTimeoutConfiguration.HttpTimeout, ct);

        // Returned exactly as the JSON client produced it; no further checks are made here.
        return certificateResponse;
    }

    private static List<RequestHeader> GetCommonHeaders()
    {
        return new List<RequestHeader> { new(UserAgentHeader, userAgent) };
    }
}
