/*
 * Wired link settings; LinkMode must be present and non-null, or deserialization throws.
 */
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    public class WiredDto
    {
        public WiredDto(WiredLinkModeType linkMode)
        {
            LinkMode = linkMode;
        }

        [JsonProperty( Required = Required.Always)]
        public WiredLinkModeType LinkMode { get; }
    }
}
