using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.LightControl
{
    /// <summary>
    /// Turns the device light on at a level, turns it off, or reads whether it is on.
    /// </summary>
    public interface ILightControlClient
    {
        /// <summary>
        /// Turn light on
        /// </summary>
        /// <param name="device"></param>
        /// <param name="lightLevel"></param>
        /// <returns></returns>
        Task TurnLightOnAsync(BranenorDevice device, int lightLevel, CancellationToken ct);

        /// <summary>
        /// Turn light off
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        Task TurnLightOffAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Get light status
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        Task<bool> GetIsLightOnAsync(BranenorDevice device, CancellationToken ct);
    }
}
