/*
 * Deserialization target whose private-setter list is filled from the "apiVersions" JSON array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.UPnP.Private
{
	internal class UPnPSupportedApiVersions
	{
		[JsonProperty("apiVersions")]
		public IReadOnlyList<string> SupportedApiVersions { get; private set; }
	}
}
