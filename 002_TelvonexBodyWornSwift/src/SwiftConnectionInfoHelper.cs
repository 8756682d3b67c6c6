/*
 * Serializes the given connection file info into indented JSON text and returns it as the
 * connection info file content.
 */
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Newtonsoft.Json;

namespace Telvonex.BodyWorn.Swift
{
    public class SwiftConnectionInfoHelper : ISwiftConnectionInfoHelper
    {
        public string GetConnectionInfoFile(ISwiftConnectionFileInfo connectionFileInfo)
        {
            return JsonConvert.SerializeObject(connectionFileInfo, Formatting.Indented);
        }
    }
}
