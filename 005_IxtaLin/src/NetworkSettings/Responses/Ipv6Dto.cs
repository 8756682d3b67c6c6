/*
 * IPv6 settings for one device, with the same shape as Ipv4Dto but explicit camelCase JSON names.
 * No property is required, so a missing key gives false, 0 or null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Spelling is correct.")]
    public class Ipv6Dto
    {
        /// <summary>
        /// Json.NET passes each JSON value to the parameter whose name matches the property's JSON
        /// name.
        /// </summary>
        public Ipv6Dto(
            bool enabled,
            IpAddressConfigurationModeType configurationMode,
            IReadOnlyList<AddressDto> addresses,
            int maxSupportedStaticAddressConfigurations,
            IReadOnlyList<StaticAddressConfigurationDto> staticAddressConfigurations,
            string defaultRouter,
            string staticDefaultRouter)
        {
            Enabled = enabled;
            ConfigurationMode = configurationMode;
            Addresses = addresses;
            MaxSupportedStaticAddressConfigurations = maxSupportedStaticAddressConfigurations;
            StaticAddressConfigurations = staticAddressConfigurations;
            DefaultRouter = defaultRouter;
            StaticDefaultRouter = staticDefaultRouter;
        }

        /// <summary>
        /// The names are spelled out here, so renaming a C# property does not change which JSON key
        /// it reads.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; }

        [JsonProperty("configurationMode")]
        public IpAddressConfigurationModeType ConfigurationMode { get; }

        [JsonProperty("addresses")]
        public IReadOnlyList<AddressDto> Addresses { get; }

        /// <summary>
        /// From here down the properties also have public setters, so code holding an Ipv6Dto can
        /// replace these four values after construction, while the first three stay fixed.
        /// </summary>
        [JsonProperty("maxSupportedStaticAddressConfigurations")]
        public int MaxSupportedStaticAddressConfigurations { get; set; }

        [JsonProperty("staticAddressConfigurations")]
        public IReadOnlyList<StaticAddressConfigurationDto> StaticAddressConfigurations { get; set; }

        [JsonProperty("defaultRouter")]
        public string DefaultRouter { get; set; }

        [JsonProperty("staticDefaultRouter")]
        public string StaticDefaultRouter { get; set; }
    }
}
