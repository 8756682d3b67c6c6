/*
 * Deserialized reply to the device signal channel request, giving credentials and two address and
 * port pairs that Converter turns into endpoints.
 */
using System.Reflection;
using Newtonsoft.Json;


namespace Telvonex.Web.DeviceSignalChannel.Private.Device
{
    [Obfuscation(Exclude = true)]
    internal class DeviceSignalServerResponse
    {
        /// <summary>
        /// DisallowNull makes Json.NET reject an explicit null but lets a field be absent; a
        /// missing port stays 0 and a missing address stays null, which Converter then rejects.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull, PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string Password { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string SignalServerAddress { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public int SignalServerPort { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public string DeviceSignalChannelAddress { get; set; }

        [JsonProperty(Required = Required.DisallowNull)]
        public int DeviceSignalChannelPort { get; set; }
    }
}
