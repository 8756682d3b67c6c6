using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.TelvonexCameraAssistant
{
    /// <summary>
    /// Camera Assistant (ACA) client
    /// </summary>
    public interface IAcaClient
    {
        /// <summary>
        /// Know what version and what build of ACA is running the waiting configuration mode (pre-registered state).
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A info object containing the ACA version and build information</returns>
        Task<AcaInfo> GetAcaInfoAsync(BranenorDevice device, CancellationToken ct);
    }
}
