/*
 * Wraps the list of push target items returned in a single "items" array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetPushTargetsResponse
	{
		public GetPushTargetsResponse(IReadOnlyList<PushTargetItem> items)
		{
			this.Items = items;
		}

		[JsonProperty("items")]
		public IReadOnlyList<PushTargetItem> Items { get; }
	}
}
