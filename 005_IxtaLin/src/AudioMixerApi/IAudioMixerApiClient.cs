using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AudioMixerApi
{
    /// <summary>
    /// Client to interact with audio mixer endpoints that not are includer in the WSDL.
    /// </summary>
    public interface IAudioMixerApiClient
    {
        /// <summary>
        /// Get plugins settings.
        /// Endpoint: https://&lt;host-name&gt;/telvonex-cgi/audiomixer.cgi.
        /// This request can be used to get the setting for one or more plugins.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancelation Token.</param>
        /// <returns>A task with the result of getting the Plugin Settings.</returns>
        Task<GetPluginsSettingsDto> GetAvailablePluginsAsync(BranenorDevice device, CancellationToken ct);
    }
}
