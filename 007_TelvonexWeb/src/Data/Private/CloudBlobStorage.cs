/*
 * Each call builds a new User-Agent header list from a static value and calls the JSON client with
 * the given token credentials and the shared HTTP timeout. A save POSTs a RemoteBlob holding the
 * caller's data and version and returns the version the server reports. A read GETs a RemoteBlob
 * and turns it back into RemoteData, throwing a protocol exception when nothing could be
 * deserialized. On the wire the version field is named Date.
 */
namespace Telvonex.Web.Data.Private;

using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

/// <summary>
/// Reads and writes the user's settings blob in two storage areas, the default one and the RALNONO one.
/// Both use the same request and response shapes; only the path differs.
/// </summary>
internal class CloudBlobStorage : IRemoteStorage
{
    private const string SaveBlobUrl = "/1.0/Client/SaveBlob";
    private const string SaveRalnonoBlobUrl = "/1.0/Client/RALNONO/SaveBlob";
    private const string GetBlobUrl = "/1.0/Client/GetBlob";
    private const string GetRalnonoBlobUrl = "/1.0/Client/RALNONO/GetBlob";
    private const string UserAgentHeader = "User-Agent";

    private readonly IAccwsJsonClient accwsJsonClient;
    /// <summary>
    /// Static and reassigned by every constructor, so all instances send the user agent of the most
    /// recently constructed one.
    /// </summary>
    private static string userAgent;

    public CloudBlobStorage(IAccwsJsonClient accwsJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
    {
        this.accwsJsonClient = accwsJsonClient;
        userAgent = webUserAgentConfiguration.GetUserAgent();
    }

    public async Task<long> StoreDataAsync(RemoteData remoteData, TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(remoteData);
        Parameter.RequiresNotNull(credentials);

        RequestData<RemoteBlob> requestData = BuildRequestData(remoteData);
        // Identical to StoreRalnonoDataAsync except for the target path.
        var response = await accwsJsonClient.PostAsync<RemoteBlob, SaveBlobResponse>(requestData, SaveBlobUrl, credentials, HttpTimeoutConfiguration.HttpTimeout, ct);

        // The returned number is the Date field of the server's SaveBlobResponse, not the version
        // that was sent.
        return response.Version;
    }

    public async Task<long> StoreRalnonoDataAsync(RemoteData remoteData, TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(remoteData);
        Parameter.RequiresNotNull(credentials);

        RequestData<RemoteBlob> requestData = BuildRequestData(remoteData);
        var response = await accwsJsonClient.PostAsync<RemoteBlob, SaveBlobResponse>(requestData, SaveRalnonoBlobUrl, credentials, HttpTimeoutConfiguration.HttpTimeout, ct);

        return response.Version;
    }

    public async Task<RemoteData> GetDataAsync(TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(credentials);

        var commonHeaders = GetCommonHeaders();
        RemoteBlob? data = await accwsJsonClient.GetAsync<RemoteBlob>(GetBlobUrl, credentials, commonHeaders, HttpTimeoutConfiguration.HttpTimeout, ct);
        // A null result means the body could not be mapped to a RemoteBlob; it is reported as a
        // protocol failure instead of being returned as empty data.
        if (data == null)
        {
            const string message = "Could not deserialize response";
            throw new TelvonexWebProtocolException(message, null);
        }

        // Passed through as received: Version may be null, and Data may be null because the Blob
        // field allows null.
        return new RemoteData(data.Data, data.Version);
    }

    public async Task<RemoteData> GetRalnonoDataAsync(TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(credentials);

        var commonHeaders = GetCommonHeaders();
        RemoteBlob? data = await accwsJsonClient.GetAsync<RemoteBlob>(GetRalnonoBlobUrl, credentials, commonHeaders, HttpTimeoutConfiguration.HttpTimeout, ct);
        if (data == null)
        {
            const string message = "Could not deserialize response";
            throw new TelvonexWebProtocolException(message, null);
        }

        return new RemoteData(data.Data, data.Version);
    }

    /// <summary>
    /// Shared by both save paths; the headers travel inside RequestData, while the credentials go
    /// to PostAsync separately.
    /// </summary>
    private static RequestData<RemoteBlob> BuildRequestData(RemoteData remoteData)
    {
        var headers = GetCommonHeaders();
        // RemoteData is copied field by field into the wire model, whose JSON names are Blob and
        // Date.
        var remoteBlob = new RemoteBlob(remoteData.Data, remoteData.Version);
        var requestData = new RequestData<RemoteBlob>(headers, remoteBlob);

        return requestData;
    }

    /// <summary>
    /// Returns a new list on each call, so no list instance is shared between requests.
    /// </summary>
    private static List<RequestHeader> GetCommonHeaders()
    {
        return new List<RequestHeader> { new(UserAgentHeader, userAgent) };
    }
}
