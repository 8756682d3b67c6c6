/*
 * Lists the APIs a device offers by posting JSON operations to the API discovery CGI through the
 * injected JSON CGI client. Each public call sends one operation and passes the result through
 * ThrowIfError before it reads the payload. An error reply becomes an exception, and a missing
 * payload becomes an empty list. GetApiAsync does no request of its own: it filters the full list.
 */
namespace IxtaLin.ApiDiscovery.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi.JsonCgi;
    using Newtonsoft.Json;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Lists the APIs a device offers (apidiscovery.cgi, JSON): all of them, one by id, and the
    /// versions of the discovery API itself.
    /// </summary>
    internal class ApiDiscoveryClient : IApiDiscoveryClient
    {
        /// <summary>
        /// Does the HTTP and JSON work. The constructor rejects null, so every call can use it
        /// without a check.
        /// </summary>
        private readonly IJsonCgiClient jsonCgiClient;

        public ApiDiscoveryClient(IJsonCgiClient jsonCgiClient)
        {
            Parameter.RequiresNotNull(jsonCgiClient, nameof(jsonCgiClient));
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<IReadOnlyList<ApiInformation>> GetApiListAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));

            var response = await jsonCgiClient.PostOperationAsync<ApiList>(
                branenorDevice, ApiDiscoveryApi.CgiPath, ApiDiscoveryApi.ApiVersion, ApiDiscoveryApi.GetApiListMethod, ct).ConfigureAwait(false);
            ThrowIfError(response);

            // The cast to IReadOnlyList lets the ?? operands share a type. A reply with no data,
            // or with no "apiList", returns an empty array instead of null.
            return (IReadOnlyList<ApiInformation>)response.Data?.Apis ?? Array.Empty<ApiInformation>();
        }

        /// <summary>
        /// The device is checked inside GetApiListAsync, so each call fetches the whole list again.
        /// Matching is ordinal and case-sensitive, and the result is null when no entry has that
        /// id.
        /// </summary>
        public async Task<ApiInformation> GetApiAsync(BranenorDevice branenorDevice, string id, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            var apis = await GetApiListAsync(branenorDevice, ct).ConfigureAwait(false);
            return apis.FirstOrDefault(api => string.Equals(api.Id, id, StringComparison.Ordinal));
        }

        public async Task<IReadOnlyList<string>> GetSupportedApiVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));

            var response = await jsonCgiClient.PostOperationAsync<ApiVersions>(
                branenorDevice, ApiDiscoveryApi.CgiPath, ApiDiscoveryApi.ApiVersion, ApiDiscoveryApi.GetSupportedApiVersions, ct).ConfigureAwait(false);
            ThrowIfError(response);

            return (IReadOnlyList<string>)response.Data?.Versions ?? Array.Empty<string>();
        }

        /// <summary>
        /// Example: a defined code other than InternalError raises BranenorProtocolException.
        /// InternalError, or a code outside the enum, raises BranenorException.
        /// </summary>
        private static void ThrowIfError<T>(JsonCgiResult<T> result)
        {
            if (!result.HasError)
            {
                return;
            }

            // The cast only labels the code for the message: a code the enum does not define is
            // formatted as its number.
            string message = string.Format(CultureInfo.InvariantCulture, "API discovery failed, Code: {0} ({1}), Error: {2}",
                result.Error.Code, (ApiDiscoveryErrorCode)result.Error.Code, result.Error.Message);

            // Request and protocol problems raise the protocol exception; an internal device error the general one.
            if (result.Error.Code != (int)ApiDiscoveryErrorCode.InternalError && Enum.IsDefined(typeof(ApiDiscoveryErrorCode), result.Error.Code))
            {
                throw new BranenorProtocolException(message);
            }

            throw new BranenorException(message);
        }

        /// <summary>
        /// Payload type for Newtonsoft of the list operation, filled from the reply's "apiList"
        /// property. The version operation reads "apiVersions" the same way.
        /// </summary>
        private class ApiList
        {
            [JsonProperty("apiList")]
            public List<ApiInformation> Apis { get; set; }
        }

        private class ApiVersions
        {
            [JsonProperty("apiVersions")]
            public List<string> Versions { get; set; }
        }
    }
}
