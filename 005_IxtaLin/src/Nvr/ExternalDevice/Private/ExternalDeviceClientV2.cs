/*
 * Sends an NVR's external IP device operations to its CGI endpoints under
 * /telvonex-cgi/externalipdeviceinfo/. Each method validates its arguments, has the injected
 * request builder turn them into query parameters and fetches the reply text through
 * ICgiClient.GetStringAsync. The list, events-state and CA-certificate reads pass that reply to
 * the injected response parser. The other operations only hand it to the static
 * ResponseParser.EnsureSuccessfulResponse. The class holds just its three read-only collaborators,
 * so calls share no mutable state.
 */
using Telvonex.Core.Contracts;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using IxtaLin.Cgi;
using IxtaLin.Common.Xml;

namespace IxtaLin.Nvr.ExternalDevice.Private
{
    sealed class ExternalDeviceClientV2 : IExternalDeviceClientV2
    {
        private readonly IExternalDeviceRequestBuilder requestBuilder;
        private readonly IExternalDeviceResponseParser responseParser;
        private readonly ICgiClient cgiClient;

        /// <summary>
        /// The collaborators are stored as given, without null checks.
        /// </summary>
        public ExternalDeviceClientV2(IExternalDeviceRequestBuilder requestBuilder, IExternalDeviceResponseParser responseParser, ICgiClient cgiClient)
        {
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
            this.cgiClient = cgiClient;
        }

        public async Task<IReadOnlyList<ListedExternalDeviceDto>> ListDevicesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/list.cgi";

            // The empty NameValueCollection means the request carries no query parameters.
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            var responseString = await cgiClient.GetStringAsync(device, cgiPath, new System.Collections.Specialized.NameValueCollection(), ct).ConfigureAwait(false);

            return responseParser.ParseListDevicesResponse(responseString);
        }

        public async Task CreateDeviceAsync(BranenorDevice device, CreateExternalDeviceRequest createExternalDeviceRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(createExternalDeviceRequest, nameof(createExternalDeviceRequest));

            // The builder starts with the id and adds whichever optional fields the request holds;
            // it checks the request for null again.
            var parameters = requestBuilder.ToAddParameterList(createExternalDeviceRequest);
            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/create.cgi";

            var responseString = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
            // The operation returns nothing, so the reply text goes only to
            // EnsureSuccessfulResponse and no value is taken from it.
            ResponseParser.EnsureSuccessfulResponse(responseString);
        }

        public async Task UpdateDeviceAsync(BranenorDevice device, UpdateExternalDeviceRequest updateDeviceDto, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(updateDeviceDto, nameof(updateDeviceDto));

            // Unlike create, null fields of the update request reach AppendIfValueExists as null
            // values instead of defaults.
            var parameters = requestBuilder.ToUpdateParameterList(updateDeviceDto);
            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/update.cgi";

            var responseString = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
            ResponseParser.EnsureSuccessfulResponse(responseString);
        }

        public async Task DeleteDeviceAsync(BranenorDevice device, string id, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            // delete.cgi receives just the id.
            var parameters = requestBuilder.ToDeleteParameterList(id);
            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/delete.cgi";

            var responseString = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
            ResponseParser.EnsureSuccessfulResponse(responseString);
        }

        /// <summary>
        /// Asks for the events state of the device with the given id.
        /// </summary>
        public async Task<bool> GetEventsEnabledStateAsync(BranenorDevice device, string id, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/geteventsenabled.cgi";
            // The target-typed new() builds a NameValueCollection holding the single id pair
            // directly, without the request builder.
            var responseString = await cgiClient.GetStringAsync(device, cgiPath, new() { { "id", id } }, ct).ConfigureAwait(false);

            return responseParser.ParseGetEventsEnabledResponse(responseString);
        }

        public async Task SetEventsEnabledStateAsync(BranenorDevice device, string id, bool isEnabled, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(id, nameof(id));

            // The builder encodes the flag as text: true gives enabled=YES and false gives
            // enabled=NO.
            var parameters = requestBuilder.ToChangeEventStateParameterList(id, isEnabled);
            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/seteventsenabled.cgi";

            var responseString = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
            ResponseParser.EnsureSuccessfulResponse(responseString);
        }

        public async Task<IReadOnlyList<CACertficateDto>> GetCACertificatesAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/getcacertificates.cgi";
            // No query parameters are sent; the parser turns the reply into CACertficateDto items.
            var responseString = await cgiClient.GetStringAsync(device, cgiPath, new(), ct).ConfigureAwait(false);

            return responseParser.ParseGetCACertficateResponse(responseString);
        }

        public async Task SetCACertificatesAsync(BranenorDevice device, IReadOnlyList<string> ids, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            // The list must be non-null but may be empty.
            Parameter.RequiresNotNull(ids, nameof(ids));

            // All ids are joined into one comma-separated certids value: ["a", "b"] gives
            // certids=a,b, and an empty list gives an empty value.
            var parameters = requestBuilder.ToSetCACertificateParameterList(ids);
            const string cgiPath = "/telvonex-cgi/externalipdeviceinfo/setcacertificates.cgi";

            var responseString = await cgiClient.GetStringAsync(device, cgiPath, parameters, ct).ConfigureAwait(false);
            ResponseParser.EnsureSuccessfulResponse(responseString);
        }
    }
}
