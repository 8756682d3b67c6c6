using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.ApiVersion
{
    /// <summary>
    /// Holds a collection of supported API versions of Branenor.
    /// </summary>
    public class ApiVersions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiVersions"/> class.
        /// </summary>
        public ApiVersions()
        {
            // Both lists start empty, so callers can enumerate them even when the device sent no
            // versions.
            UnParsedSupportedVersions = new List<string>();
            SupportedVersions = new List<Version>();
        }

        /// <summary>
        /// The supported BRANENOR API versions.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is how we want it.")]
        public IList<Version> SupportedVersions { get; set; }

        /// <summary>
        /// The supported BRANENOR API versions that are as they were given in the BRANENOR response,
        /// ready to be parsed by <see cref="Version.Parse"/>.
        /// </summary>
        [JsonProperty(PropertyName = "apiVersions")]
        internal IList<string> UnParsedSupportedVersions { get; set; }
    }
}
