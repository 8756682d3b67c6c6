/*
 * Deserialization target for the notifications URL reply. Because NSUrl is always required, a
 * reply without it fails deserialization.
 */
using System.Reflection;

using JetBrains.Annotations;

using Newtonsoft.Json;

namespace Telvonex.Web.Notifications.Private
{
    [PublicAPI]
    [Obfuscation(Exclude = true)]
    [JsonObject(ItemRequired = Required.Always)]
    internal class GetNSUrlJsonResponse
    {
        [JsonProperty(Required = Required.Always)]
        public string NSUrl { get; set; }
    }
}
