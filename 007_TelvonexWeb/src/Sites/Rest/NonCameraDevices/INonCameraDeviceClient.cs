using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.NonCameraDevices
{
    /// <summary>
    /// An API for interacting with the REST API for non camera devices.
    /// </summary>
    public interface INonCameraDeviceClient
    {
        /// <summary>
        /// Get all non camera devices belonging to site <paramref name="siteId"/>.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="credentials">The token credentials.</param>
        /// <returns>A list of non camera devices.</returns>
        Task<Response<IEnumerable<NonCameraDeviceDto>>> GetDevicesAsync(long siteId, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Save a non camera device to the site specified by <paramref name="siteId"/>.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="device">The device to save.</param>
        /// <param name="credentials">The token credentials.</param>
        /// <returns>The saved device.</returns>
        Task<Response<NonCameraDeviceDto>> SaveNonCameraDeviceAsync(long siteId, SaveNonCameraDeviceDto device, TokenCredentials credentials, CancellationToken ct);
        
        /// <summary>
        /// Delete a non camera device from the site specified by <paramref name="siteId"/>.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="serialNumber">The Serial number of the device to be deleted</param>
        /// <param name="credentials">The token credentials.</param>
        /// <returns>The response.</returns>
        Task<Response> DeleteNonCameraDeviceAsync(long siteId, string serialNumber, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Get a non camera device.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="serialNumber">The serialnumber of the non camera device.</param>
        /// <param name="credentials">The token credentials.</param>
        /// <returns>The <see cref="NonCameraDeviceDto"/>.</returns>
        Task<Response<NonCameraDeviceDto>> GetNonCameraDeviceAsync(long siteId, string serialNumber,
            TokenCredentials credentials, CancellationToken ct);
    }
}
