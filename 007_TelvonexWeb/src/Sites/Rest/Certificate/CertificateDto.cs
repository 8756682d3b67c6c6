/*
 * Carries a device certificate's serial number and public key; Newtonsoft.Json rejects JSON
 * missing either value or setting it to null.
 */
using Newtonsoft.Json;

namespace Telvonex.Web.Sites.Rest.Certificate
{
    [JsonObject]
    public class CertificateDto
    {
        [JsonProperty(Required = Required.Always)]
        public string SerialNumber { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string PublicKey { get; set; }
    }
}
