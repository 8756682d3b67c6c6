using IxtaLin.DeviceService.Model;
using IxtaLin.DynamicOverlays.Responses;
using IxtaLin.DynamicOverlays.Parameters;
using IxtaLin.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.DynamicOverlays
{
    /// <summary>
    /// Signature definition for Dynamic Overlays web client.
    /// </summary>
    public interface IDynamicOverlayClient
    {
        /// <summary>
        /// Gets all dynamic overlays.
        /// </summary>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="Overlays"/>.</returns>
        Task<Overlays> GetAllAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Removes the dynamic overlay with a specfic id.
        /// </summary>
        /// <param name="id">The id of the overlay to delete</param>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="bool"/>.</returns>
        Task<bool> RemoveAsync(int id, BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Adds a text dynamic overlay.
        /// </summary>
        /// <param name="parameters">Parameters test overlay</param>
        /// <param name="device">Provide specific Telvonex device credentials.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A task containing <see cref="int"/></returns>
        Task<int> AddTextAsync(TextParameters parameters, BranenorDevice device, CancellationToken ct);
    }
}
