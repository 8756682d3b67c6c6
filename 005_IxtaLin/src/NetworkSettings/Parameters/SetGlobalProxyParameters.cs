/*
 * Carries the HTTP, HTTPS and no-proxy values for a global proxy request, which Json.NET
 * serializes under the camel-case names given by each JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Parameters
{
    public class SetGlobalProxyParameters
    {
        public SetGlobalProxyParameters(string httpProxy, string httpsProxy, string noProxy)
        {
            HttpProxy = httpProxy;
            HttpsProxy = httpsProxy;
            NoProxy = noProxy;
        }

        [JsonProperty("httpProxy")]
        public string HttpProxy { get; private set; }

        [JsonProperty("httpsProxy")]
        public string HttpsProxy { get; private set; }

        [JsonProperty("noProxy")]
        public string NoProxy { get; private set; }
    }
}
