/*
 * Describes one device feature as read from JSON: its names and info text, how to call it through
 * RequestType and RequestUrl, whether a reply is expected, and its hints, users and parameters.
 * The user list and parameters arrive raw in UnparsedUsers and UnParsedParameters, and nothing in
 * this class turns them into the typed Users and FeatureParameters lists.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.DeviceFeatureControl
{
    public class Feature
    {
        /// <summary>
        /// Both typed lists start empty rather than null, so RequestBuilder can search
        /// FeatureParameters without a null check.
        /// </summary>
        public Feature()
        {
            FeatureParameters = new List<ParameterBase>();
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
        /// When true, TriggerDeviceFeatureAsync parses the device's reply into a FeatureResponse;
        /// when false, the reply is discarded.
        /// </summary>
        [JsonProperty(PropertyName = "response")]
        public bool Response { get; set; }

        [JsonProperty(PropertyName = "requestType")]
        public string RequestType { get; set; }

        /// <summary>
        /// May carry a query after '?', where values written as {name} are replaced by
        /// RequestBuilder with the value of the parameter of that name.
        /// </summary>
        [JsonProperty(PropertyName = "requestUrl")]
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Is spelled correctly")]
        public string RequestUrl { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "vmsHint")]
        public string VmsHint { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        [JsonProperty(PropertyName = "vmsReq")]
        public string VmsRequirement { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is how we want it.")]
        public IList<ParameterBase> FeatureParameters { get; set; }

        [JsonProperty(PropertyName = "user")]
        internal List<string> UnparsedUsers { get; set; }

        [JsonProperty(PropertyName = "parameters")]
        internal JObject UnParsedParameters { get; set; }
    }
}
