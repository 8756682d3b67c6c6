namespace IxtaLin.AudioMixerApi.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using AudioMixerApi;
    using Newtonsoft.Json;

    /// <summary>
    /// The audio mixer API response parser.
    /// </summary>
    internal class ResponseParser : IResponseParser
    {
        /// <summary>
        /// Converts the result from a get plugins settings command into a get plugins settings dataTransfer object.
        /// </summary>
        /// <param name="getPluginsSettingsResponse">
        /// The get plugins settings response.
        /// </param>
        /// <returns>
        /// The get plugins settings data transfer object.
        /// </returns>
        public GetPluginsSettingsDto ParseGetPluginSettingsData(GetPluginsSettingsData getPluginsSettingsResponse)
        {
            // A missing response, missing or empty device list, or a first device with no plugin
            // list all give an empty list, never null.
            if (getPluginsSettingsResponse?.Devices == null ||
                !getPluginsSettingsResponse.Devices.Any() ||
                getPluginsSettingsResponse.Devices.First().Plugins == null)
            {
                return new GetPluginsSettingsDto(new List<GetPluginsSettingsPlugin>());
            }

            // Only the first device's plugins are returned; plugins of other devices and of inputs
            // and outputs are ignored.
            return new GetPluginsSettingsDto(getPluginsSettingsResponse.Devices.First().Plugins);
        }
    }
}
