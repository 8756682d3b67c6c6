/*
 * PUT body for both device and server sender registration. Every property is required, so a null
 * value fails serialization.
 */
using System.Reflection;

using JetBrains.Annotations;

using Newtonsoft.Json;

namespace Telvonex.Web.Notifications.Private
{
    [PublicAPI]
    [Obfuscation(Exclude = true)]
    [JsonObject(ItemRequired = Required.Always)]
    internal class RegisterDeviceRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string SenderId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Secret { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string EventType { get; set; }

        /// <summary>
        /// A per-event HMAC for devices, or the fixed ServerKey for servers.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string DeviceSignature { get; set; }
    }
}
