/*
 * Wraps the list of external trigger descriptions returned in a single "items" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetExternalTriggersResponse
	{
		public GetExternalTriggersResponse(IReadOnlyList<ExternalTriggerItem> items)
		{
			this.Items = items;
		}

		[JsonProperty("items")]
		public IReadOnlyList<ExternalTriggerItem> Items { get; }
	}
}
