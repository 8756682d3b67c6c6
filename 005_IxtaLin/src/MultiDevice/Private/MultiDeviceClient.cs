namespace IxtaLin.MultiDevice.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi;

    /// <summary>
    /// Fetches the multi-device base properties in one POST and delegates building the request and
    /// parsing the reply to injected collaborators.
    /// </summary>
    internal class MultiDeviceClient : IMultiDeviceClient
    {
        private readonly ICgiClient cgiClient;
        private readonly IRequestBuilder requestBuilder;
        private readonly IResponseParser responseParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiDeviceClient"/> class.
        /// </summary>
        /// <param name="cgiClient">The IxtaLin.Cgi.ICgiClient to use for communicating with the HTTP API.</param>
        /// <param name="requestBuilder">The IxtaLin.MultiDevice.IRequestBuilder to use for making the cgi parameters sent to the multi device properties API.</param>
        /// <param name="responseParser">The IxtaLin.MultiDevice.IResponseParser to use for parsing responses from the multi device properties cgi.</param>
        public MultiDeviceClient(ICgiClient cgiClient, IRequestBuilder requestBuilder, IResponseParser responseParser)
        {
            // The constructor does not check its arguments, so a null collaborator only fails on
            // first use.
            this.cgiClient = cgiClient;
            this.requestBuilder = requestBuilder;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// Gets the multi device base properties.
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> to connect to.</param>
        /// <param name="ct">The CancellationToken.</param>
        /// <returns>The multi device base properties.</returns>
        public async Task<IReadOnlyCollection<DeviceBaseData>> GetBasePropertiesAsync(BranenorDevice device, CancellationToken ct)
        {
            // Only the device is validated here. A null response or a parse failure surfaces from
            // the response parser.
            device.RequiresNotNull(nameof(device));

            var parameters = this.requestBuilder.MakeCgiParametersForGetBasePropertiesParams();
            // The reply is XML text and is handed unchanged to the parser.
            var content = await this.cgiClient.PostStringAsync(device, BranenorMultiDevicePropertiesApi.GetBasePropertiesParamsPath, parameters, ct).ConfigureAwait(false);

            return this.responseParser.GetBaseProperties(content);
        }
    }
}
