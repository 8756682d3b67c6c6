using System.Threading.Tasks;
using System.Threading;

namespace IxtaLin.Maintenance
{
    /// <summary>
    /// Restarts the device or returns it to default settings.
    /// </summary>
    public interface IMaintenanceClient
    {
        /// <summary>
        /// Restarts the device.
        /// </summary>
        Task RestartAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Uses the factorydefault CGI, a softer reset than SetFactoryDefaultSettingsAsync.
        /// </summary>
        Task RestoreSettingsAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Restores the device to factory default settings (Hard reset).
        /// </summary>
        /// <param name="device">Branenor device to restore.</param>
        /// <param name="ct"></param>
        Task SetFactoryDefaultSettingsAsync(BranenorDevice device, CancellationToken ct);
    }
}
