using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.CaptureMode
{
    /// <summary>
    /// Client for the capture mode API.
    /// </summary>
    public interface ICaptureModeClient
    {
        /// <summary>
        /// Gets the capture modes of the device.
        /// </summary>
        /// <param name="branenorDevice">The device.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>The capture modes.</returns>
        Task<IReadOnlyList<CaptureModeItem>> GetCaptureModesAsync(BranenorDevice branenorDevice, CancellationToken ct);
    }
}
