namespace IxtaLin.OnScreenControls
{
    using Newtonsoft.Json;

    /// <summary>
    /// Top-level params of the feature description; only the version is read.
    /// </summary>
    internal class Params
    {
        /// <summary>
        /// Gets or sets the feature description version
        /// </summary>
        [JsonProperty(PropertyName = "featureDescriptionVersion")]
        public int FeatureDescriptionVersion { get; set; }
    }
}
