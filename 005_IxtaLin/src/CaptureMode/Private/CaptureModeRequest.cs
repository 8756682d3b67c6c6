/*
 * Body of a capture mode request, written as the apiVersion, context and method fields. The client
 * sends an empty context string rather than null.
 */
using Newtonsoft.Json;

namespace IxtaLin.CaptureMode.Private
{
    internal class CaptureModeRequest
    {
        public CaptureModeRequest(string apiVersion, string context, string method)
        {
            this.ApiVersion = apiVersion;
            this.Context = context;
            this.Method = method;
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; private set; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; private set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; private set; }
    }
}
