namespace IxtaLin.AudioMixerApi
{
    /// <summary>
    /// A central place to keep API constants for audiomixer.cgi API
    /// </summary>
    internal static class BranenorAudioMixerApi
    {
        /// <summary>
        /// Cgi path to audiomixer.
        /// </summary>
        internal const string AudioMixerCgiPath = "telvonex-cgi/audiomixer.cgi";

        /// <summary>
        /// The API version.
        /// </summary>
        internal const string ApiVersion = "1.0";

        /// <summary>
        /// The parameter value for the camera to get plugin Settings.
        /// </summary>
        internal const string GetPluginsSettingsMethod = "getPluginsSettings";
    }
}
