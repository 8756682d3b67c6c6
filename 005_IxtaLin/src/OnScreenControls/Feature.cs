/*
 * Holds one feature as read from JSON by Newtonsoft.Json, where each [JsonProperty] maps a JSON
 * key to a property. The raw "user" strings and "parameters" object land in the internal
 * UnparsedUsers and UnparsedParameters. The typed Users and Parameters lists carry no JsonProperty
 * and are kept apart from those raw fields. Both typed lists start empty in the constructor.
 */
namespace IxtaLin.OnScreenControls
{
    using Telvonex.Core;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class Feature
    {
        /// <summary>
        /// Starting both lists empty lets callers add to Users and Parameters at once; they are
        /// null only if a setter assigns null.
        /// </summary>
        public Feature()
        {
            Parameters = new List<ParameterBase>();
            Users = new List<UserType>();
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is how we want it.")]
        public IList<UserType> Users { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "niceName")]
        public string NiceName { get; set; }

        [JsonProperty(PropertyName = "info")]
        public string Info { get; set; }

        /// <summary>
        /// Nullable, so a missing or null "channel" leaves null, which differs from channel 0.
        /// </summary>
        [JsonProperty(PropertyName = "channel")]
        public int? Channel { get; set; }

        /// <summary>
        /// A JSON document without "response" leaves this at false.
        /// </summary>
        [JsonProperty(PropertyName = "response")]
        public bool Response { get; set; }

        [JsonProperty(PropertyName = "requestType")]
        public string RequestType { get; set; }

        [JsonProperty(PropertyName = "requestPayload")]
        public string RequestPayload { get; set; }

        [JsonProperty(PropertyName = "requestUrl")]
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Is spelled correctly")]
        public string RequestUrl { get; set; }

        [JsonProperty(PropertyName = "jsonTemplate")]
        public string JsonTemplate { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "vmsHint")]
        public IReadOnlyList<string> VmsHints { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "vmsReq")]
        public IReadOnlyList<string> VmsRequirements { get; set; }

        /// <summary>
        /// Internal, yet Newtonsoft.Json still fills it because [JsonProperty] opts non-public
        /// members in; the same holds for UnparsedParameters.
        /// </summary>
        [JsonProperty(PropertyName = "user")]
        internal List<string> UnparsedUsers { get; set; }

        [JsonProperty(PropertyName = "parameters")]
        internal JObject UnparsedParameters { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is how we want it.")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "OnScreen", Justification = "This is not a compound word.")]
        public IList<ParameterBase> Parameters { get; set; }
    }
}
