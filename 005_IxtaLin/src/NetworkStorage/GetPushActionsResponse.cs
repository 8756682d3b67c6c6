/*
 * Wraps the list of push action items returned in a single "items" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetPushActionsResponse
	{
		public GetPushActionsResponse(IReadOnlyList<PushActionItem> items)
		{
			this.Items = items;
		}

		[JsonProperty("items")]
		public IReadOnlyList<PushActionItem> Items { get; }
	}
}
