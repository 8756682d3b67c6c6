/*
 * Status and message from the set signal channel reply; Json.NET rejects either field if it is
 * sent as null.
 */
using Newtonsoft.Json;


namespace Telvonex.Web.DeviceSignalChannel.Private.Server
{
    internal class SetSignalChannelResponse
    {
        [JsonProperty(Required = Required.DisallowNull)]
        public string Status { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string Message { get; set; }
    }
}
