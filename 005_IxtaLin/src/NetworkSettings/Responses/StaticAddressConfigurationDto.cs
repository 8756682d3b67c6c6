using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class StaticAddressConfigurationDto
    {
        /// <summary>
        /// Code that builds this directly may omit broadcast, which then stays null, but JSON must
        /// supply a non-null "broadcast".
        /// </summary>
        public StaticAddressConfigurationDto(string address, int prefixLength, string broadcast = null)
        {
            Address = address;
            PrefixLength = prefixLength;
            Broadcast = broadcast;
        }

        [JsonProperty("address", Required = Required.Always)]
        public string Address { get; }

        [JsonProperty("prefixLength", Required = Required.Always)]
        public int PrefixLength { get; }

        [JsonProperty("broadcast", Required = Required.Always)]
        public string Broadcast { get; }
    }
}
