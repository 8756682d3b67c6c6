/*
 * Hostname settings read from JSON. All three values are required and non-null, so a response
 * lacking any of them fails to deserialize instead of yielding defaults.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class HostnameDto
    {
        public HostnameDto(bool useDhcpHostname, string hostname, string staticHostname)
        {
            UseDhcpHostname = useDhcpHostname;
            Hostname = hostname;
            StaticHostname = staticHostname;
        }

        [JsonProperty(Required = Required.Always)]
        public bool UseDhcpHostname { get; }

        [JsonProperty(Required = Required.Always)]
        public string Hostname { get; }

        [JsonProperty(Required = Required.Always)]
        public string StaticHostname { get; }
    }
}
