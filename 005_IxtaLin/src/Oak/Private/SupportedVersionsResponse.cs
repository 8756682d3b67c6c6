/*
 * Holds the list of API version strings read from the "apiVersions" JSON field of a
 * getSupportedVersions reply.
 */
namespace IxtaLin.Oak.Private
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    internal class SupportedVersionsResponse
    {
        public SupportedVersionsResponse(IReadOnlyList<string> supportedVersions)
        {
            this.SupportedApiVersions = supportedVersions;
        }

        [JsonProperty("apiVersions")]
        public IReadOnlyList<string> SupportedApiVersions { get; private set; }
    }
}
