using System.Collections.Generic;
using IxtaLin.NetworkSettings.Responses;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Parameters
{
    /// <summary>
    /// Request data for IPv4 addressing on a single named interface.
    /// </summary>
    public class SetIPv4AddressConfigurationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetIPv4AddressConfigurationParameters"/> class.
        /// </summary>
        /// <param name="deviceName">The network interface device name.</param>
        /// <param name="configurationMode">IPv4 address configuration mode. Valid types: Dhcp, AutoIp, Static</param>
        /// <param name="staticDefaultRouter">IPv4 address of default static router.</param>
        /// <param name="staticAddressConfigurations">Static address configurations. </param>
        public SetIPv4AddressConfigurationParameters(
            string deviceName,
            IpAddressConfigurationModeType? configurationMode = null,
            string? staticDefaultRouter = null,
            IList<StaticAddressConfigurationDto>? staticAddressConfigurations = null)
        {
            DeviceName = deviceName;
            // The mode enum is converted to the string form the device expects; a null mode stays
            // null.
            ConfigurationMode = configurationMode.ToValue();
            StaticDefaultRouter = staticDefaultRouter;
            StaticAddressConfigurations = staticAddressConfigurations;
        }

        [JsonProperty("deviceName")]
        public string DeviceName { get; }

        [JsonProperty("configurationMode")]
        public string? ConfigurationMode { get; }

        [JsonProperty("staticDefaultRouter")]
        public string? StaticDefaultRouter { get; }

        /// <summary>
        /// The list is left out when null, while a null router is still sent as null.
        /// </summary>
        [JsonProperty("staticAddressConfigurations", NullValueHandling = NullValueHandling.Ignore)]
        public IList<StaticAddressConfigurationDto>? StaticAddressConfigurations { get; }
    }
}
