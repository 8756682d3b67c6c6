/*
 * Request body pairing a device name with an enabled flag for IPv6 address configuration,
 * serialized by Json.NET as deviceName and enabled.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Parameters
{
    public class SetIPv6AddressConfigurationParameters
    {
        public SetIPv6AddressConfigurationParameters(string deviceName, bool enabled)
        {
            DeviceName = deviceName;
            Enabled = enabled;
        }

        [JsonProperty("deviceName")]
        public string DeviceName { get; }

        [JsonProperty("enabled")]
        public bool Enabled { get; }
    }
}
