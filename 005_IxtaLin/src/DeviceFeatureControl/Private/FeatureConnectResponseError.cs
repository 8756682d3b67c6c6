/*
 * Error part of a CGI reply; the code is kept as a string, so no numeric parsing happens here.
 */
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal class FeatureConnectResponseError
    {
        [JsonProperty(PropertyName = "code")] 
        public string ErrorCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string ErrorMessage { get; set; }
    }
}
