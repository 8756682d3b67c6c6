using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Parameters
{
    /// <summary>
    /// Request data for the hostname. Both fields are optional, and unset fields are written as
    /// null.
    /// </summary>
    public class SetHostNameConfigurationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetHostNameConfigurationParameters"/> class.
        /// </summary>
        /// <param name="useDhcpHostName">If set to <c>true</c> then use DHCP Hostname.</param>
        /// <param name="staticHostName">Static hostname with a maximum length of 63 characters without dots.</param>
        public SetHostNameConfigurationParameters(bool? useDhcpHostName = null, string? staticHostName = null)
        {
            UseDhcpHostName = useDhcpHostName;
            StaticHostName = staticHostName;
        }

        [JsonProperty("useDhcpHostname")]
        public bool? UseDhcpHostName { get; }

        [JsonProperty("staticHostname")]
        public string? StaticHostName { get; }
    }
}
