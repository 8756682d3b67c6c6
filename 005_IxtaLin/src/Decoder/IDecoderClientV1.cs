using IxtaLin.Common;
using IxtaLin.Decoder.PropertiesV1;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// Client for the older decoder API 1.0, which uses one CGI path for every method.
    /// </summary>
    public interface IDecoderClientV1
    {
        /// <summary>
        /// Returns capabilities. Use GetView to get information about the current mode and the active streams.
        /// </summary>
        /// <param name="device">The branenor device</param>
        /// <param name="ct">The cancellation token</param>
        Task<CapabilitiesResponseModel> GetCapabilitiesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Sets a new view configuration
        /// </summary>
        /// <param name="device">The branenor device</param>
        /// <param name="setViewConfiguration">The view configuaration to be sent</param>
        /// <param name="ct">The cancellation token</param>
        Task<SetViewModelResponseModel> SetViewConfigurationAsync(BranenorDevice device, SetViewModel setViewConfiguration, CancellationToken ct);

    }
}
