using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.BasicDeviceInformation
{
    /// <summary>
    /// Signatures for the public API:s for the BasicDeviceInformation service
    /// </summary>
    public interface IBasicDeviceInformationClient
    {
        /// <summary>
        /// Get all properties in one request
        /// </summary>
        /// <param name="device">the Device</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>the asked properties in a containing class</returns>
        Task<BasicDeviceInformationProperties> GetAllPropertiesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Get specfic properties in one request
        /// </summary>
        /// <param name="device">the Device</param>
        /// <param name="properties">list of properties</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>the asked for properties in a name-value-collection</returns>
        /// <exception cref="BasicDeviceInformationException">if something goes wrong</exception>
        Task<NameValueCollection> GetPropertiesAsync(BranenorDevice device, IReadOnlyList<BasicDeviceInformationPropertyType> properties, CancellationToken ct);

        /// <summary>
        /// Get all SupportedApiVersions
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A async task that when finished returns a collection of strings</returns>
        Task<IReadOnlyList<string>> GetSupportedApiVersionsAsync(BranenorDevice device, CancellationToken ct);
    }
}
