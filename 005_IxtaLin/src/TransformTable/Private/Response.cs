/*
 * Shared response envelope fields; Error is non-null only when the reply carries an "error"
 * object.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class Response
	{
		[JsonProperty("apiVersion")]
		public Version ApiVersion { get; set; }

		[JsonProperty("error")]
		public Error Error { get; set; }

		[JsonProperty("method")]
		public string Method { get; set; }
	}
}
