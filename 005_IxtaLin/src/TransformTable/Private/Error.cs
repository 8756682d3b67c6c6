/*
 * Carries the numeric code and message of a response's "error" object.
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class Error
	{
		[JsonProperty("code")]
		public int Code { get; set; }

		[JsonProperty("message")]
		public string Message { get; set; }
	}
}
