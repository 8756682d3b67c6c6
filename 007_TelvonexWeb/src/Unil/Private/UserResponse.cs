/*
 * UNIL user-creation reply; Json.NET rejects it unless all three fields are present, and
 * UnilService accepts it only when Status is 1.
 */
using Newtonsoft.Json;
using System.Reflection;
namespace Telvonex.Web.Unil.Private
{
    [Obfuscation(Exclude = true)]
    internal class UserResponse
    {
        [JsonProperty(Required = Required.Always)]
        public int Status { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int UnilId { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string UserName { get; set; }
    }
}
