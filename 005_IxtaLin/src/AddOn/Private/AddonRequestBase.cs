/*
 * Base types for the JSON request bodies. Every request serializes apiVersion and method, and the
 * generic form adds params of type T. Install uses the plain form, while start, stop and uninstall
 * use the generic one with IdParameter. The properties are get-only, so the constructors set every
 * field.
 */
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal abstract class AddonRequestBase<T> : AddonRequestBase
    {
        protected AddonRequestBase(
            string apiVersion,
            string method,
            T parameters) : base(apiVersion, method)
        {
            Params = parameters;
        }

        [JsonProperty(PropertyName = "params")]
        public T Params { get; }
    }

    internal abstract class AddonRequestBase
    {
        protected AddonRequestBase(
            string apiVersion,
            string method)
        {
            ApiVersion = apiVersion;
            Method = method;
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; }
    }
}
