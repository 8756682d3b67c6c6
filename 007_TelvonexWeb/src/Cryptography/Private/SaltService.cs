/*
 * Fetches a salt from the account web service and wraps it in a Salt. It sends a GET without
 * credentials that carries only a User-Agent header.
 */
namespace Telvonex.Web.Cryptography.Private;

using System.Collections.Generic;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;

internal class SaltService : ISaltService
{
    private const string GetSaltUrl = "/1.0/Session/GetSalt";
    private const string UserAgentHeader = "User-Agent";

    private readonly IAccwsJsonClient accwsJsonClient;

    /// <summary>
    /// Built once per instance in the constructor and reused on every call, unlike the static user
    /// agent kept by the other services.
    /// </summary>
    private readonly ICollection<RequestHeader> requestHeaders;

    public SaltService(IAccwsJsonClient accwsJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
    {
        this.accwsJsonClient = accwsJsonClient;
        this.requestHeaders = new List<RequestHeader> { new(UserAgentHeader, webUserAgentConfiguration.GetUserAgent()) };
    }

    public async Task<Salt> GetSaltAsync(CancellationToken ct)
    {
        Log.Info("Get salt");

        var saltJsonResponse = await accwsJsonClient.GetAsync<GetSaltJsonResponse>(GetSaltUrl, this.requestHeaders, HttpTimeoutConfiguration.HttpTimeout, ct);
        // A null response and a missing, empty or whitespace salt both become a protocol
        // exception, so the Salt constructor below only receives a non-blank value.
        if (saltJsonResponse == null || string.IsNullOrWhiteSpace(saltJsonResponse.Salt))
        {
            // The message tells apart a body that did not deserialize from a salt that arrived
            // blank.
            string? responseText = saltJsonResponse != null ? $"Salt value has an invalid value: {saltJsonResponse.Salt!}" : "Salt could not be parsed and is null";
            throw new TelvonexWebProtocolException(responseText, null);
        }

        return new(saltJsonResponse.Salt!);
    }
}
