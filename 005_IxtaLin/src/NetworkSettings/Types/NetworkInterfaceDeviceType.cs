using System.Diagnostics.CodeAnalysis;
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Types
{
    /// <summary>
    /// New device types from firmware read as Unknown instead of failing deserialization.
    /// </summary>
    [JsonConverter(typeof(FallbackValueEnumConverter<NetworkInterfaceDeviceType>), NetworkInterfaceDeviceType.Unknown)]
    public enum NetworkInterfaceDeviceType
    {
        Unknown,
        /// <summary>
        /// Wired network device.
        /// </summary>
        Wired,

        /// <summary>
        /// Wireless local area network device.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
        Wlan,

        /// <summary>
        /// Bridge.
        /// </summary>
        Bridge,

        /// <summary>
        /// Switch port.
        /// </summary>
        SwitchPort
    }
}
