using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.NetworkSettings.Parameters;
using IxtaLin.NetworkSettings.Responses;

namespace IxtaLin.NetworkSettings
{
    /// <summary>
    /// Reads and changes device network settings through the network settings API.
    /// </summary>
    public interface INetworkSettingsClient
    {
        /// <summary>
        /// BRANENOR 3 Network settings GetNetworkInfo with no parameters.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="ct">Used for cancellation</param>
        Task<NetworkInfoDto> GetNetworkInfoAsync(BranenorDevice branenorDevice, CancellationToken ct);

        /// <summary>
        /// Sets the host name configuration.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials</param>
        /// <param name="parameters">Parameters to set</param>
        /// <param name="ct">Used for cancellation</param>
        Task SetHostNameConfigurationAsync(BranenorDevice branenorDevice, SetHostNameConfigurationParameters parameters, CancellationToken ct);

        /// <summary>
        /// Sets the IPv4 address configuration.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="parameters">Parameters to set</param>
        /// <param name="ct">Used for cancellation</param>
        Task SetIPv4AddressConfigurationAsync(BranenorDevice branenorDevice, SetIPv4AddressConfigurationParameters parameters, CancellationToken ct);

        /// <summary>
        /// Sets the IPv6 address configuration.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="parameters">Parameters to set</param>
        /// <param name="ct">Used for cancellation</param>
        Task SetIPv6AddressConfigurationAsync(BranenorDevice branenorDevice, SetIPv6AddressConfigurationParameters parameters, CancellationToken ct);

        /// <summary>
        /// Sets the DNS (<em>Domain Name System</em>) server configuration.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="parameters">Parameters to set</param>
        /// <param name="ct">Used for cancellation</param>
        Task SetResolverConfigurationAsync(BranenorDevice branenorDevice, SetResolverConfigurationParameters parameters, CancellationToken ct);

        /// <summary>
        /// Test WLAN (Wireless local area network) STATION interface settings.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="networkInterface">A string value indicating network interface that will be tested, should be "wlan0" etc.</param>
        /// <param name="ct">Used for cancellation</param>
        /// <param name="timeout">The timeout.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
        Task<TestWlanStationSettings> TestWlanStationSettingsAsync(BranenorDevice branenorDevice, string networkInterface, CancellationToken ct, TimeSpan? timeout = null);

        /// <summary>
        /// Sets the global proxy configuration.
        /// </summary>
        /// <param name="branenorDevice">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="parameters">Parameters to set</param>
        /// <param name="ct">Used for cancellation</param>
        Task SetGlobalProxyAsync(BranenorDevice branenorDevice, SetGlobalProxyParameters parameters, CancellationToken ct);
    }
}
