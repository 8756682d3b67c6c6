/*
 * Result of triggering a feature. IsResponse starts true, and DeviceFeatureClient builds instances
 * with false when no reply is expected or the call failed. The raw JSON "Value", "VmsHint" and
 * "Type" strings land in Value, UnParsedVmsHint and UnParsedType, while ResponseVmsHint and
 * ResponseType hold typed forms that this class does not derive itself.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl
{
    public class FeatureResponse
    {
        public FeatureResponse()
        {
            IsResponse = true;
        }

        public bool IsResponse { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        public ResponseVmsHint ResponseVmsHint { get; set; }

        public ResponseValueType ResponseType { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "VmsHint")]
        internal string UnParsedVmsHint { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Mirroring property JSON response")]
        [JsonProperty(PropertyName = "Type")]
        internal string UnParsedType { get; set; }
    }
}
