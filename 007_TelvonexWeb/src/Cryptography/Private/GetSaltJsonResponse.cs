/*
 * JSON shape of the salt response; both the class and the property are marked Required.Always, so
 * Newtonsoft deserialization fails when Salt is missing or null.
 */
namespace Telvonex.Web.Cryptography.Private;

using System.Reflection;
using Newtonsoft.Json;

[Obfuscation(Exclude = true)]
[JsonObject(ItemRequired = Required.Always)]
internal class GetSaltJsonResponse
{
    public GetSaltJsonResponse(string salt)
    {
        this.Salt = salt;
    }

    [JsonProperty(Required = Required.Always)]
    public string Salt { get; set; }
}
