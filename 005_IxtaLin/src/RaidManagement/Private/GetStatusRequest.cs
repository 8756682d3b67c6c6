/*
 * Body of the RAID status request, serialized by Newtonsoft.Json with the JSON names apiVersion,
 * context and method. The get-only properties are set only by the constructor.
 */
namespace IxtaLin.RaidManagement.Private
{
    using Newtonsoft.Json;

    internal class GetStatusRequest
    {
        public GetStatusRequest(string apiVersion, string context, string method)
        {
            ApiVersion = apiVersion;
            Context = context;
            Method = method;
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; }
    }
}
