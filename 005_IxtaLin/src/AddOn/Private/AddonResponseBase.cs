/*
 * Base types for replies, matching the request bases. Each reply holds apiVersion, method and an
 * optional error, and the generic form adds data of type T. Install, start and stop replies use
 * IdParameter as T, while the uninstall reply uses the plain form and has no data.
 */
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal abstract class AddonResponseBase<T> : AddonResponseBase
    {
        protected AddonResponseBase(
            string apiVersion,
            string method,
            T data,
            AddonErrorInfo error) : base(apiVersion, method, error)
        {
            Data = data;
        }

        [JsonProperty(PropertyName = "data")]
        public T Data { get; }
    }

    internal abstract class AddonResponseBase
    {
        protected AddonResponseBase(
            string apiVersion,
            string method,
            AddonErrorInfo error)
        {
            ApiVersion = apiVersion;
            Method = method;
            Error = error;
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; }

        [JsonProperty(PropertyName = "error")]
        public AddonErrorInfo Error { get; }

        /// <summary>
        /// Worked out from Error and left out of serialized JSON, so a null Error means the call
        /// succeeded.
        /// </summary>
        [JsonIgnore]
        public bool HasError => Error != null;
    }
}
