/*
 * Base JSON request envelope; each request that RequestBuilder builds sets apiVersion, a context
 * string and a method name.
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class Request
	{
		[JsonProperty(PropertyName = "apiVersion")]
		public string ApiVersion { get; set; }

		[JsonProperty(PropertyName = "context")]
		public string Context { get; set; }

		[JsonProperty(PropertyName = "method")]
		public string Method { get; set; }
	}
}
