/*
 * Shape of the signal-server JSON reply: login credentials plus an address and a port for both the
 * signal server and the device signal channel. Every property is marked Required.Always, so
 * Json.NET rejects a reply that lacks any of them instead of leaving default values.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace Telvonex.Web.DeviceSignalChannel.Private
{
    [Obfuscation(Exclude = true)]
    internal class SignalServerResponse
    {
        [JsonProperty(Required = Required.Always, PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Password { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string SignalServerAddress { get; set; }

        /// <summary>
        /// The ports arrive as plain integers and are range-checked only when the endpoints are
        /// built.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int SignalServerPort { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string DeviceSignalChannelAddress { get; set; }

        [JsonProperty(Required = Required.Always)]
        public int DeviceSignalChannelPort { get; set; }
    }
}
