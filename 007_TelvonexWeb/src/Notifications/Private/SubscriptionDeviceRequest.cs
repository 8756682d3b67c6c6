/*
 * PUT body for event subscriptions, where SenderId is a device serial or a server id. Both fields
 * are required.
 */
using System.Reflection;

using JetBrains.Annotations;

using Newtonsoft.Json;

namespace Telvonex.Web.Notifications.Private
{
    [PublicAPI]
    [Obfuscation(Exclude = true)]
    [JsonObject(ItemRequired = Required.Always)]
    internal class SubscriptionDeviceRequest
    {
        [JsonProperty(Required = Required.Always)]
        public string SenderId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string EventType { get; set; }
    }
}
