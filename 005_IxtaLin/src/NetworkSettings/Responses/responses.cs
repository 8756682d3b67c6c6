/*
 * Describes a machine's network settings as a tree of immutable JSON objects: NetworkInfo holds
 * one SystemInfo and a list of Device entries, each Device holds one Wired, one Ipv4 and one Ipv6
 * block, and each IP block lists Address and StaticAddressConfiguration entries. Every type takes
 * all its values through one public constructor, and JsonProperty attributes fix the JSON key
 * names for Json.NET. CODE_ANALYSIS is defined here because SuppressMessageAttribute is
 * conditional on that symbol, so without it the suppressions below would not be compiled into the
 * assembly.
 */
#define CODE_ANALYSIS

using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.NetworkSettings.Responses
{
    /// <summary>
    /// One address currently assigned to an interface, with its prefix length, origin, scope and
    /// broadcast address, all kept as given.
    /// </summary>
    public class Address
    {
        public Address(
            string address,
            int prefixLength,
            IpAddressOriginType origin,
            IpAddressScopeType scope,
            string broadcast)
        {
            AddressValue = address;
            PrefixLength = prefixLength;
            Origin = origin;
            Scope = scope;
            Broadcast = broadcast;
        }

        /// <summary>
        /// The C# name differs from the type name Address because a member cannot share its
        /// enclosing type's name, but the JSON key stays "address", which also matches the
        /// constructor parameter.
        /// </summary>
        [JsonProperty("address")]
        public string AddressValue { get; }

        [JsonProperty("prefixLength")]
        public int PrefixLength { get; }

        [JsonProperty("origin")]
        public IpAddressOriginType Origin { get; }

        [JsonProperty("scope")]
        public IpAddressScopeType Scope { get; }

        [JsonProperty("broadcast")]
        public string Broadcast { get; }
    }

    /// <summary>
    /// One network interface, with its name, kind, hardware address and its wired, IPv4 and IPv6
    /// settings, each held as a separate object.
    /// </summary>
    public class Device
    {
        public Device(
            string name,
            NetworkInterfaceDeviceType deviceType,
            string macAddress,
            Wired wired,
            Ipv4 ipv4,
            Ipv6 ipv6)
        {
            Name = name;
            DeviceType = deviceType;
            MacAddress = macAddress;
            Wired = wired;
            Ipv4 = ipv4;
            Ipv6 = ipv6;
        }

        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Serialized under the short key "type", not "deviceType".
        /// </summary>
        [JsonProperty("type")]
        public NetworkInterfaceDeviceType DeviceType { get; }

        [JsonProperty("macAddress")]
        public string MacAddress { get; }

        [JsonProperty("wired")]
        public Wired Wired { get; }

        /// <summary>
        /// The JSON keys for the two IP blocks are upper-case "IPv4" and "IPv6", unlike the
        /// camel-case keys used elsewhere in these types.
        /// </summary>
        [JsonProperty("IPv4")]
        public Ipv4 Ipv4 { get; }

        [JsonProperty("IPv6")]
        public Ipv6 Ipv6 { get; }
    }

    /// <summary>
    /// Suppresses the analyzer warning that the type name matches a namespace name; the
    /// justification records that the spelling is intended.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Spelling is correct")]
    public class Ipv4
    {
        public Ipv4(
            bool enabled,
            IpAddressConfigurationModeType configurationMode,
            IReadOnlyList<Address> addresses,
            int maxSupportedStaticAddressConfigurations,
            IReadOnlyList<StaticAddressConfiguration> staticAddressConfigurations,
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

        [JsonProperty("enabled")]
        public bool Enabled { get; }

        [JsonProperty("configurationMode")]
        public IpAddressConfigurationModeType ConfigurationMode { get; }

        [JsonProperty("addresses")]
        public IReadOnlyList<Address> Addresses { get; }

        /// <summary>
        /// Stored exactly as passed; nothing here checks StaticAddressConfigurations.Count against
        /// this maximum.
        /// </summary>
        [JsonProperty("maxSupportedStaticAddressConfigurations")]
        public int MaxSupportedStaticAddressConfigurations { get; }

        [JsonProperty("staticAddressConfigurations")]
        public IReadOnlyList<StaticAddressConfiguration> StaticAddressConfigurations { get; }

        /// <summary>
        /// DefaultRouter and StaticDefaultRouter are separate values, so a response can carry a
        /// router in use alongside a configured static one, and the two may differ.
        /// </summary>
        [JsonProperty("defaultRouter")]
        public string DefaultRouter { get; }

        [JsonProperty("staticDefaultRouter")]
        public string StaticDefaultRouter { get; }
    }

    /// <summary>
    /// Takes the same constructor parameters and JSON keys as Ipv4, so both blocks have one shape.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Spelling is correct.")]
    public class Ipv6
    {
        public Ipv6(
            bool enabled,
            IpAddressConfigurationModeType configurationMode,
            IReadOnlyList<Address> addresses,
            int maxSupportedStaticAddressConfigurations,
            IReadOnlyList<StaticAddressConfiguration> staticAddressConfigurations,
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

        [JsonProperty("enabled")]
        public bool Enabled { get; }

        [JsonProperty("configurationMode")]
        public IpAddressConfigurationModeType ConfigurationMode { get; }

        [JsonProperty("addresses")]
        public IReadOnlyList<Address> Addresses { get; }

        /// <summary>
        /// Unlike the matching Ipv4 members, this and the next three properties have public
        /// setters, so their values can be replaced after construction.
        /// </summary>
        [JsonProperty("maxSupportedStaticAddressConfigurations")]
        public int MaxSupportedStaticAddressConfigurations { get; set; }

        [JsonProperty("staticAddressConfigurations")]
        public IReadOnlyList<StaticAddressConfiguration> StaticAddressConfigurations { get; set; }

        [JsonProperty("defaultRouter")]
        public string DefaultRouter { get; set; }

        [JsonProperty("staticDefaultRouter")]
        public string StaticDefaultRouter { get; set; }
    }

    /// <summary>
    /// A manually configured address entry; its fields mirror Address without origin and scope.
    /// </summary>
    public class StaticAddressConfiguration
    {
        public StaticAddressConfiguration(
            string address,
            int prefixLength,
            string broadcast = null)
        {
            Address = address;
            PrefixLength = prefixLength;
            Broadcast = broadcast;
        }

        [JsonProperty("address")]
        public string Address { get; }

        [JsonProperty("prefixLength")]
        public int PrefixLength { get; }

        [JsonProperty("broadcast")]
        public string Broadcast { get; }
    }

    /// <summary>
    /// Host-wide settings that sit apart from any single device: whether DHCP supplies the host
    /// name and resolver data, plus the TCP ECN mode.
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        /// Suppresses the spelling warning raised by "Ecn" in the parameter name; the same
        /// suppression is repeated on the property below.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ecn", Justification = "Spelling is correct.")]
        public SystemInfo(
            bool useDhcpHostName,
            bool useDhcpResolverInfo,
            TcpEncModeType tcpEcnMode)
        {
            UseDhcpHostName = useDhcpHostName;
            UseDhcpResolverInfo = useDhcpResolverInfo;
            TcpEcnMode = tcpEcnMode;
        }

        /// <summary>
        /// The JSON keys spell DHCP in capitals and "Hostname" as one word, differing from the C#
        /// casing "DhcpHostName".
        /// </summary>
        [JsonProperty("useDHCPHostname")]
        public bool UseDhcpHostName { get; }

        [JsonProperty("useDHCPResolverInfo")]
        public bool UseDhcpResolverInfo { get; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ecn", Justification = "Spelling is correct.")]
        [JsonProperty("TCPECNMode")]
        public TcpEncModeType TcpEcnMode { get; }
    }

    /// <summary>
    /// Root of the tree, with "system" for host settings and "devices" for the per-interface list.
    /// </summary>
    public class NetworkInfo
    {
        public NetworkInfo(SystemInfo systemInfo, IReadOnlyList<Device> devices)
        {
            SystemInfo = systemInfo;
            Devices = devices;
        }

        [JsonProperty("system")]
        public SystemInfo SystemInfo { get; }

        [JsonProperty("devices")]
        public IReadOnlyList<Device> Devices { get; }
    }

    /// <summary>
    /// Holds only the link mode of a wired interface, serialized as "linkMode".
    /// </summary>
    public class Wired
    {
        public Wired(WiredLinkModeType linkMode)
        {
            LinkMode = linkMode;
        }

        [JsonProperty("linkMode")]
        public WiredLinkModeType LinkMode { get; }
    }
}
