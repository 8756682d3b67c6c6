/*
 * Adds the "apiVersions" string list to the shared response fields for deserialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class GetSupportedApiVersionsResponse : Response
	{
		[JsonProperty("apiVersions")]
		public IList<string> ApiVersions { get; set; }
	}
}
