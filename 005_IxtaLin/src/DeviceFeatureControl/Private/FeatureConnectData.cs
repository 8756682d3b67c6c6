using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl.Private
{
    /// <summary>
    /// Request body for connecting to the feature service. AcceptLocaleMismatch is a plain bool, so
    /// it always has a value and stays false unless a caller opts in.
    /// </summary>
    internal class FeatureConnectRequestParams
    {
        /// <summary>
        /// Optional language code.
        /// </summary>
        [JsonProperty(PropertyName = "locale")]
        public string Locale { get; set; }

        /// <summary>
        /// Optional ability to accept a different locale from what was requested.
        /// </summary>
        [JsonProperty(PropertyName = "acceptLocaleMismatch")]
        public bool AcceptLocaleMismatch { get; set; } = false;
    }

    /// <summary>
    /// Response from connecting to the feature service. Languages stays null when the reply omits
    /// it, so callers must check it before use.
    /// </summary>
    internal class FeatureConnectResponseData
    {
        /// <summary>
        /// Feature groups.
        /// </summary>
        [JsonProperty(PropertyName = "featureDescription")]
        public FeatureGroup FeatureDescription { get; set; }

        /// <summary>
        /// (Optional) List of available languages.
        /// </summary>
        [JsonProperty(PropertyName = "languages")]
        public IList<FeaturesLanguage> Languages { get; set; }
    }
}
