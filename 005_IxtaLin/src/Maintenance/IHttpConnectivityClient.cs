using System;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Param;

namespace IxtaLin.Maintenance
{
    /// <summary>
    /// Tests whether a device answers over HTTP, with an optional user group for the credentials to
    /// check.
    /// </summary>
    public interface IHttpConnectivityClient
    {
        /// <summary>
        /// Checks http connection to the device.
        /// </summary>
        /// <param name="device">Branenor device</param>
        Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, TimeSpan timeout, CancellationToken ct);

        /// <summary>
        /// Checks http connection to the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="userGroup">User group to use for the connectivity.</param>
        Task<HttpConnectivity> GetConnectivityAsync(BranenorDevice device, UserGroup userGroup, TimeSpan timeout, CancellationToken ct);
        /// <summary>
        /// Checks connectivity through basic device information; timeout is optional, unlike the
        /// other overloads.
        /// </summary>
        Task<HttpConnectivity> GetBasicDeviceInformationConnectivityAsync(BranenorDevice device, CancellationToken ct, TimeSpan? timeout = null);
    }
}
