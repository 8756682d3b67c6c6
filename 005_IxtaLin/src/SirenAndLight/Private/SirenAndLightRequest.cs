/*
 * Request body serialized with Newtonsoft.Json; the attributes map the properties to the JSON keys
 * apiVersion, context, method and params.
 */
namespace IxtaLin.SirenAndLight.Private
{
    internal class SirenAndLightRequest
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "context")]
        public string Context
        {
            get;
            set;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "method")]
        public string Method
        {
            get;
            set;
        }

        /// <summary>
        /// The C# property name differs from its key, so renaming the property leaves the JSON
        /// unchanged.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "params")]
        public SirenAndLightParams SirenAndLightParams
        {
            get;
            set;
        }
    }
}
