using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Addon
{
    /// <summary>
    /// AddOn client interface
    /// </summary>
    public interface IAddonClient
    {
        /// <summary>
        /// Lists the installed AddOns on the device
        /// </summary>
        Task<IEnumerable<Addon>> ListInstalledAddonsAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Installs an AddOn on the device
        /// </summary>
        Task<string> InstallAsync(BranenorDevice device, string filePath, CancellationToken ct);

        /// <summary>
        /// Uninstalls an AddOn
        /// </summary>
        /// <param name="generation">The generation id of the AddOn to uninstall.
        /// If not specified the AddOn with the highest generation is uninstalled.</param>
        Task UninstallAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null);

        /// <summary>
        /// Starts an AddOn
        /// </summary>
        /// <param name="generation">>The generation id of the AddOn to start.
        /// If not specified the AddOn with the highest generation is started.</param>
        Task StartAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null);

        /// <summary>
        /// Stops an AddOn
        /// </summary>
        /// <param name="generation">The generation id of the AddOn to stop.
        /// If not specified the AddOn with the highest generation is stopped.</param>
        Task StopAsync(BranenorDevice device, string id, CancellationToken ct, int? generation = null);
    }
}
