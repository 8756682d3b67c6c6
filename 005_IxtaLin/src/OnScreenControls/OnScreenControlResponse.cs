/*
 * Models one response as read from JSON: "Value", "VmsHint" and "Type" arrive as strings, the
 * latter two in the internal UnParsedVmsHint and UnParsedType. ResponseVmsHint and ResponseType
 * hold typed forms of those two and carry no JsonProperty.
 */
namespace IxtaLin.OnScreenControls
{
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "OnScreen", Justification = "This is not a compound word.")]
    public class OnScreenControlResponse
    {
        /// <summary>
        /// A new instance counts as a response until IsResponse is set to false.
        /// </summary>
        public OnScreenControlResponse()
        {
            IsResponse = true;
        }

        public bool IsResponse { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        public ResponseVmsHint ResponseVmsHint { get; set; }

        public ResponseValueType ResponseType { get; set; }

        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }

        /// <summary>
        /// Internal, but filled by Newtonsoft.Json through its [JsonProperty].
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "VmsHint")]
        internal string UnParsedVmsHint { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Mirroring property JSON response")]
        [JsonProperty(PropertyName = "Type")]
        internal string UnParsedType { get; set; }
    }
}
