/*
 * Deserialized get signal server reply with credentials and one address and port pair; Json.NET
 * rejects explicit nulls, but an absent port stays 0 and an absent address stays null, which
 * Converter rejects.
 */
using Newtonsoft.Json;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class ServerSignalServerResponse
    {
        [JsonProperty(Required = Required.DisallowNull, PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string Password { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string SignalServerAddress { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public int SignalServerPort { get; set; }
    }
}
