namespace IxtaLin.AudioMixerApi.Private
{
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

            // Unlike the device information client, no error check is made here; the error field
            // is never inspected.
            var response = await this.jsonCgiClient.PostOperationAsync<GetPluginsSettingsData>(
                    device,
                    cgiPath,
                    apiVersion,
                    method,
                    ct)
                .ConfigureAwait(false);

            // Response data may be null; the parser turns that into an empty plugin list.
            return this.responseParser.ParseGetPluginSettingsData(response.Data);
        }
    }
}
