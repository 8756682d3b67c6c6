/*
 * Holds a version string read from JSON, where the field named ACAPVersion maps onto AcapVersion.
 */
using System.Reflection;
using Newtonsoft.Json;


namespace Telvonex.Web.Data.Private
{
    [Obfuscation(Exclude = true)]
    internal class AcapVersionResponse
    {
        [JsonProperty("ACAPVersion")]
        public string AcapVersion { get; set; }
    }
}
