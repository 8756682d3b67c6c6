/*
 * Response to a blob save; its JSON Date field is read as the stored version number.
 */
namespace Telvonex.Web.Data.Private;

using System.Reflection;
using Newtonsoft.Json;

[Obfuscation(Exclude = true)]
internal class SaveBlobResponse
{
    public SaveBlobResponse(long version)
    {
        this.Version = version;
    }

    [JsonProperty(PropertyName = "Date")]
    public long Version { get; private set; }
}
