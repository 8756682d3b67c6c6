namespace IxtaLin.MulticastDnsServiceDiscovery.Private
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the supported api versions.
    /// </summary>
    internal class MdnssdSupportedApiVersions
    {
        /// <summary>
        /// Gets the supported api versions.
        /// </summary>
        [JsonProperty(PropertyName = "apiVersions")]
        public IReadOnlyList<string> SupportedApiVersions
        {
            // A private setter lets Newtonsoft.Json fill this only when the property is
            // attributed, which it is.
            get;
            private set;
        }
    }
}
