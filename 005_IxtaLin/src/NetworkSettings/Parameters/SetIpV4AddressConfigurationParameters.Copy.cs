/*
 * Holds the read-only inputs for an IPv4 address configuration request. The constructor turns the
 * optional mode into a string and stores the other values as given, and a null static address list
 * is left out of the JSON.
 */
using IxtaLin.NetworkSettings.Responses;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.NetworkSettings.Parameters
{
    /// <summary>
    /// The Set IPV4 address configuration API takes in the following parameters.
    /// </summary>
    public class SetIpV4AddressConfigurationParameters
    {
        public SetIpV4AddressConfigurationParameters(string deviceName, IpAddressConfigurationModeType? configurationMode = null, string staticDefaultRouter = null, IList<StaticAddressConfigurationDto> staticAddressConfigurations = null)
        {
            DeviceName = deviceName;
            // The nullable enum is converted here through ToValue, so the property exposes a
            // string rather than the enum type.
            ConfigurationMode = configurationMode.ToValue();
            StaticDefaultRouter = staticDefaultRouter;
            StaticAddressConfigurations = staticAddressConfigurations;
        }

        public string DeviceName { get; }

        public string ConfigurationMode { get; }

        public string StaticDefaultRouter { get; }

        /// <summary>
        /// This is the only property with the ignore-null setting, so a null list is omitted from
        /// the JSON instead of being written as null.
        /// </summary>
        [JsonProperty("staticAddressConfigurations", NullValueHandling = NullValueHandling.Ignore)]
        public IList<StaticAddressConfigurationDto> StaticAddressConfigurations { get; }
    }
}
