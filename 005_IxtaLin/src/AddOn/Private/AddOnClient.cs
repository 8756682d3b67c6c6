/*
 * Lists a device's installed add-ons. It first asks the API version client for the latest
 * supported package-manager version, passing the current one. It then builds a JSON getInfo
 * request for that version and posts it to the package-manager CGI. The raw reply goes to the
 * response parser, which yields the items.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using IxtaLin.ApiVersion;
using IxtaLin.Cgi;

namespace IxtaLin.AddOn.Private
{
    internal class AddOnClient : IAddOnClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IApiVersionClient apiVersionClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        public AddOnClient(ICgiClient cgiClient, IApiVersionClient apiVersionClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            this.cgiClient = cgiClient;
            this.apiVersionClient = apiVersionClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        public async Task<IEnumerable<AddOn>> ListInstalledAddOnsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var supportedApiVersion = await apiVersionClient.GetLatestSupportedApiVersionAsync(device, BranenorAddOnApi.CurrentApiVersion, BranenorAddOnApi.PackageManagerCgi, ct);

            // When no version comes back, no request is sent and the result is an empty array.
            if (supportedApiVersion == null)
            {
                return new AddOn[0];
            }

            var requestData = requestBuilder.MakeListAllAddonsRequestData(supportedApiVersion);

            // The request is posted with the JSON content type and an empty name-value collection.
            var response = await cgiClient.PostStringAsync(device, BranenorAddOnApi.PackageManagerCgi, BranenorAddOnApi.JsonContentType, new System.Collections.Specialized.NameValueCollection(), requestData, ct);

            // When parsing fails, the parser returns a default response whose data and items are
            // already initialized, so an unreadable reply becomes an empty list.
            return responseParser.ParseListAllAddOnsResponse(response).ResponseData.Addons;
        }
    }
}
