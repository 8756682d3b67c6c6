/*
 * Each operation asks the API version client for the newest package manager API version the device
 * shares with the client's current one, then has the request builder make the body for that
 * version and posts it to the package manager CGI. Listing treats a missing common version as
 * having no add-ons and reads the reply with the list parser. Install, uninstall, start and stop
 * get the version through GetApiVersionAsync, which throws when there is none, and send through
 * PostAsync, which throws on a reply that reports an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.ApiVersion;
using IxtaLin.Cgi;

namespace IxtaLin.Addon.Private
{
    /// <summary>
    /// Lists, installs, uninstalls, starts and stops add-ons through the package manager CGI. The
    /// API version is agreed with the device before each request is built.
    /// </summary>
    internal class PackageManagerClient : IAddonClient
    {
        /// <summary>
        /// The four collaborators are set once in the constructor and shared by every operation;
        /// none of them is swapped afterwards.
        /// </summary>
        private readonly ICgiClient cgiClient;
        private readonly IApiVersionClient apiVersionClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        public PackageManagerClient(ICgiClient cgiClient, IApiVersionClient apiVersionClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            this.cgiClient = cgiClient;
            this.apiVersionClient = apiVersionClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        public async Task<IEnumerable<Addon>> ListInstalledAddonsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The version is asked for again on every call; nothing here keeps it between calls.
            var apiVersion = await apiVersionClient.GetLatestSupportedApiVersionAsync(device, BranenorAddonApi.CurrentApiVersion, BranenorAddonApi.PackageManagerCgi, ct);

            // As for the older client: a device without a common version has no add-ons to list.
            if (apiVersion == null)
            {
                return new Addon[0];
            }

            // The body goes out as a ready-made string with an empty query collection and the JSON
            // content type. The reply does not go through PostAsync, so its HasError flag is not
            // checked here.
            var response = await cgiClient.PostStringAsync(device, BranenorAddonApi.PackageManagerCgi, BranenorAddonApi.JsonContentType,
                new NameValueCollection(), requestBuilder.MakeListAllAddonsRequestData(apiVersion), ct);

            return responseParser.ParseListAllAddOnsResponse(response).ResponseData.Addons;
        }

        public async Task<string> InstallAsync(BranenorDevice device, string filePath, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(filePath);

            // With no common version this throws before any request data is built or sent.
            var apiVersion = await GetApiVersionAsync(device, ct);
            var response = await PostAsync<InstallAddonResponse>(device, () => requestBuilder.MakeInstallAddonsRequestData(apiVersion, filePath), ct);

            // The install reply's Data carries the id of the new add-on, which the caller can
            // later pass to uninstall, start or stop.
            return response.Data.Id;
        }

        public async Task UninstallAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(id);

            var apiVersion = await GetApiVersionAsync(device, ct);
            // The generation is handed to the request builder unchanged and is null when the
            // caller leaves it out.
            await PostAsync<UninstallAddonResponse>(device, () => requestBuilder.MakeUninstallAddonsRequestData(apiVersion, id, generation), ct);
        }

        public async Task StartAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(id);

            var apiVersion = await GetApiVersionAsync(device, ct);
            await PostAsync<StartAddonResponse>(device, () => requestBuilder.MakeStartAddonsRequestData(apiVersion, id, generation), ct);
        }

        public async Task StopAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(id);

            var apiVersion = await GetApiVersionAsync(device, ct);
            await PostAsync<StopAddonResponse>(device, () => requestBuilder.MakeStopAddonsRequestData(apiVersion, id, generation), ct);
        }

        private async Task<Version> GetApiVersionAsync(BranenorDevice device, CancellationToken ct)
        {
            // The null-coalescing throw turns a missing version into an exception that names the
            // requested version and the device address.
            return await apiVersionClient.GetLatestSupportedApiVersionAsync(device, BranenorAddonApi.CurrentApiVersion, BranenorAddonApi.PackageManagerCgi, ct)
                ?? throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                    "Package manager API version [{0}] not supported on device [{1}]", BranenorAddonApi.CurrentApiVersion, device.Address));
        }

        /// <summary>
        /// The content is built anew for each attempt; an error in the reply throws with its code
        /// and message.
        /// </summary>
        private async Task<T> PostAsync<T>(BranenorDevice device, Func<System.Net.Http.HttpContent> contentProvider, CancellationToken ct) where T : AddonResponseBase
        {
            // The lambda itself is passed rather than its result, so the CGI client builds the
            // content each time it sends. Parse failures leave this method as exceptions from the
            // parser.
            var response = responseParser.ParseAddOnsResponse<T>(await cgiClient.PostAsync(device, BranenorAddonApi.PackageManagerCgi, contentProvider, ct));

            // A reply can parse as JSON and still report a failure, so it is checked here before
            // its data is returned.
            if (response.HasError)
            {
                throw new BranenorProtocolException(string.Format(CultureInfo.InvariantCulture,
                    "Package manager {0} failed, code: {1}, message: {2}", response.Method, response.Error.Code, response.Error.Message));
            }

            return response;
        }
    }
}
