/*
 * Wire model for a settings blob: the Blob field must be present in the JSON but may be null, and
 * the version travels in an optional field named Date.
 */
namespace Telvonex.Web.Data.Private;

using System.Reflection;
using Newtonsoft.Json;

[Obfuscation(Exclude = true)]
internal class RemoteBlob
{
    [JsonConstructor]
    public RemoteBlob(string data, long? version)
    {
        this.Data = data;
        Version = version;
    }

    [JsonProperty(PropertyName = "Blob", Required = Required.AllowNull)]
    public string Data { get; private set; }

    [JsonProperty(PropertyName = "Date")]
    public long? Version { get; private set; }
}
