/*
 * Proxy settings read from JSON; HttpProxy and HttpsProxy must be present and non-null, or
 * deserialization throws.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class GlobalProxiesDto
    {
        public GlobalProxiesDto(string httpProxy, string httpsProxy, string noProxy)
        {
            HttpProxy = httpProxy;
            HttpsProxy = httpsProxy;
            NoProxy = noProxy;
        }

        [JsonProperty(Required = Required.Always)]
        public string HttpProxy { get; }

        [JsonProperty(Required = Required.Always)]
        public string HttpsProxy { get; }

        /// <summary>
        /// Optional, so a missing value leaves NoProxy null.
        /// </summary>
        [JsonProperty]
        public string NoProxy { get; }
    }
}
