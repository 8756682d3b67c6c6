/*
 * Declares NVR storage device management, keyed by MAC, together with network share management.
 * The device create, update and delete calls report an NvrDeviceResult instead of returning the
 * device. Tunnel devices also carry a user name, a password and an address.
 */
using IxtaLin.Nvr.Storage.Private;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Storage;

public interface IStorageClient
{
    Task<NvrDeviceResult> CreateStorageDeviceAsync(BranenorDevice device, string mac, string description, CancellationToken ct);
    Task<NvrDeviceResult> UpdateStorageDeviceAsync(BranenorDevice device, string mac, string description, CancellationToken ct);
    Task<NvrDeviceResult> CreateTunnelDeviceAsync(BranenorDevice device, string mac, string description, string userName, string password, string cameraAddress, CancellationToken ct);
    Task<NvrDeviceResult> UpdateTunnelDeviceAsync(BranenorDevice device, string mac, string description, string userName, string password, string address, CancellationToken ct);
    Task<NvrDeviceResult> DeleteStorageDeviceAsync(BranenorDevice device, string mac, CancellationToken ct);
    Task<IEnumerable<NvrStorageDevice>> ListStorageDevicesAsync(BranenorDevice device, CancellationToken ct);
    #region Network Shares
    /// <summary>
    /// Creating a share takes a password and an integer quota, and returns the share.
    /// </summary>
    Task<NvrNetworkShare> AddShareAsync(BranenorDevice device, string mac, string description, string password, int quota, CancellationToken ct);
    /// <summary>
    /// Quota, description, user name and share password are optional and default to null; the
    /// result is a bool.
    /// </summary>
    Task<bool> UpdateShareAsync(BranenorDevice device, string mac, CancellationToken ct, int? quota = null, string description = null, string userName = null, string sharePassword = null);
    Task<bool> RemoveShareAsync(BranenorDevice device, string mac, CancellationToken ct);
    Task<IReadOnlyList<NvrListedNetworkShare>> ListSharesAsync(BranenorDevice device, CancellationToken ct);
    #endregion
}
