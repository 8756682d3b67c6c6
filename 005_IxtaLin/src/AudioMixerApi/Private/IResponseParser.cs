namespace IxtaLin.AudioMixerApi.Private
{
    /// <summary>
    /// Interface for parsing the respond from the audiomixer-endpoint.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Returns the result as a <see cref="GetPluginsSettingsDto"/>.
        /// </summary>
        /// <param name="getPluginsSettingsResponse">The response.</param>
        /// <returns>A <see cref="GetPluginsSettingsDto"/>.</returns>
        GetPluginsSettingsDto ParseGetPluginSettingsData(GetPluginsSettingsData getPluginsSettingsResponse);
    }
}
