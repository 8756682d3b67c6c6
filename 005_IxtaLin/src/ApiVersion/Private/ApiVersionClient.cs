/*
 * Asks a device which versions of an API it supports and picks the newest one that shares the
 * caller's major version. A getSupportedVersions request is serialized and posted as JSON through
 * the injected CGI client to the given path. The reply is deserialized, its raw version strings
 * are converted with Version.Parse, and the result is filtered by major version. Blank replies,
 * replies starting with "Error:" and replies that fail JSON deserialization become an empty
 * response, so selection sees no versions and returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using Newtonsoft.Json;

namespace IxtaLin.ApiVersion.Private
{
    internal class ApiVersionClient : IApiVersionClient
    {
        private readonly ICgiClient cgiClient;

        public ApiVersionClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<Version> GetLatestSupportedApiVersionAsync(BranenorDevice device, Version supportedVersion, string cgiPath, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(supportedVersion, nameof(supportedVersion));

            var response = await GetSupportedApiVersionsAsync(device, supportedVersion, cgiPath, ct);
            return GetSupportedVersion(supportedVersion, response.ResponseData.SupportedVersions);
        }

        /// <summary>
        /// Given the collection of BRANENOR API supporterd by the device, return the version supported
        /// specifically by the device. The returned version is the latest API version with the
        /// same major version and it is supported by devices firmware.
        /// </summary>
        /// <param name="supportedVersion">The maximum version the device can support.</param>
        /// <param name="versions">The collection of API versions supported by the device.</param>
        /// <returns>The supported version by the device, or <code>null</code> if none is found.</returns>
        public static Version GetSupportedVersion(Version supportedVersion, IList<Version> versions)
        {
            // Only the major number is compared, and the minor is not capped by supportedVersion.
            // For example, supportedVersion 1.3 with versions [1.0, 1.4, 2.0] gives candidates
            // [1.4, 1.0] and returns 1.4. Build and revision are ignored, and the ordering is
            // stable, so equal minors keep their list order.
            var candidates = versions
                .Where(version => supportedVersion.Major == version.Major)
                .OrderByDescending(version => version.Minor)
                .ToList();

            if (candidates.Any())
            {
                return candidates.First();
            }

            // ToString(2) prints only major.minor, e.g. "2.0". Null is also the result when the
            // list is empty.
            Log.Info(string.Format(CultureInfo.InvariantCulture, "Major version [{0}] not supported", supportedVersion.ToString(2)));
            return null;
        }

        private async Task<GetSupportedVersionsResponse> GetSupportedApiVersionsAsync(BranenorDevice device, Version requestedVersion, string cgiPath, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(requestedVersion, nameof(requestedVersion));

            var requestBody = BuildGetSupportedVersionsRequest(requestedVersion);
            // The request carries no query parameters; the whole request travels in the JSON body.
            var response = await cgiClient.PostStringAsync(device, cgiPath, "application/json", new System.Collections.Specialized.NameValueCollection(), requestBody, ct);

            return ParseGetSupportedVersionsResponse(response);
        }

        private static GetSupportedVersionsResponse ParseGetSupportedVersionsResponse(string response)
        {
            // The "Error:" prefix is matched case-insensitively. A default response has empty
            // version lists, so the caller gets null instead of an exception.
            if (string.IsNullOrWhiteSpace(response) || response.StartsWith("Error:", StringComparison.OrdinalIgnoreCase))
            {
                Log.Warn($"Error response from device: {response}");
                return new GetSupportedVersionsResponse();
            }
            GetSupportedVersionsResponse deserializedResponse = null;
            try
            {
                deserializedResponse = JsonConvert.DeserializeObject<GetSupportedVersionsResponse>(response);
                // Version.Parse failures raise non-JSON exceptions, which the catch below does not
                // handle, so they reach the caller.
                deserializedResponse.ResponseData.SupportedVersions =
                    ParseSupportedVersions(deserializedResponse.ResponseData.UnParsedSupportedVersions);
            }
            catch (JsonException exception)
            {
                Log.Warn($"Could not deserialize response: {exception.Message}\n");
                Log.Debug($"{nameof(response)}: {response}");
            }

            // Covers both a caught JsonException and JSON that deserializes to null, e.g. the
            // literal "null".
            return deserializedResponse ?? new GetSupportedVersionsResponse();
        }

        private static IList<Version> ParseSupportedVersions(IList<string> unParsedSupportedVersions)
        {
            return unParsedSupportedVersions.Select(Version.Parse).ToList();
        }

        private static string BuildGetSupportedVersionsRequest(Version requestedVersion)
        {
            // ToString(2) drops build and revision, e.g. 1.3.5 becomes "1.3".
            var request = new GetSupportedVersionsRequest()
            {
                ApiVersion = requestedVersion.ToString(2),
                Method = "getSupportedVersions"
            };

            return JsonConvert.SerializeObject(request);
        }
    }
}
