/*
 * IPv4 settings for one device, filled through the constructor from JSON. With no JsonProperty
 * attributes, keys bind by name regardless of case and nothing is required, so an absent key
 * yields false, 0 or null instead of an error.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxtaLin.NetworkSettings.Types;

namespace IxtaLin.NetworkSettings.Responses
{
    /// <summary>
    /// Silences the analyzer rule for type names that clash with namespace names.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Spelling is correct")]
    public class Ipv4Dto
    {
        public Ipv4Dto(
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

        public bool Enabled { get; }

        public IpAddressConfigurationModeType ConfigurationMode { get; }

        public IReadOnlyList<AddressDto> Addresses { get; }

        /// <summary>
        /// The count of static configurations the device reports it can hold, or 0 when the key is
        /// absent.
        /// </summary>
        public int MaxSupportedStaticAddressConfigurations { get; }

        public IReadOnlyList<StaticAddressConfigurationDto> StaticAddressConfigurations { get; }

        public string DefaultRouter { get; }

        public string StaticDefaultRouter { get; }
    }
}
