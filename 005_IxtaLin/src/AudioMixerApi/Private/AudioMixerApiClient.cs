namespace IxtaLin.AudioMixerApi.Private
{
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi.JsonCgi;

    /// <summary>
    /// The audio mixer API client.
    /// </summary>
    internal class AudioMixerApiClient : IAudioMixerApiClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        private readonly IResponseParser responseParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioMixerApiClient"/> class.
        /// </summary>
        /// <param name="jsonCgiClient">
        /// The JSON CGI client.
        /// </param>
        /// <param name="responseParser">
        /// The response parser.
        /// </param>
        public AudioMixerApiClient(IJsonCgiClient jsonCgiClient, IResponseParser responseParser)
        {
            this.jsonCgiClient = jsonCgiClient;
            this.responseParser = responseParser;
        }

        /// <summary>
        /// Gets available/possible mixer plugins.
        /// </summary>
        /// <param name="device">
        /// The device to perform the operation on.
        /// </param>
        /// <param name="ct">
        /// A cancellation token that can be used for cancelling the command.
        /// </param>
        /// <returns>
        /// Task with available mixer plugins.
        /// </returns>
        public async Task<GetPluginsSettingsDto> GetAvailablePluginsAsync(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            const string cgiPath = "telvonex-cgi/audiomixer.cgi";
            const string apiVersion = "1.0";
            const string method = "getPluginsSettings";

            var response = await this.jsonCgiClient.PostOperationAsync<GetPluginsSettingsData>(
                    device,
                    cgiPath,
                    apiVersion,
                    method,
                    ct)
                .ConfigureAwait(false);

            // A device error is turned into an exception, so it is not read as an empty plugin list.
            if (response.HasError)
            {
                throw new BranenorException(string.Format(
                    CultureInfo.InvariantCulture,
                    "Failed to get the audio mixer plugins due to error: {0}, Code: {1}",
                    response.Error.Message,
                    response.Error.Code));
            }

            // Response data may be null; the parser turns that into an empty plugin list.
            return this.responseParser.ParseGetPluginSettingsData(response.Data);
        }
    }
}
