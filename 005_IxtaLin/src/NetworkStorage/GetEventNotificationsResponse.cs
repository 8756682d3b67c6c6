/*
 * Holds one page of event notifications. StartIndex echoes where the page begins, and MoreItems
 * tells whether further items exist beyond this page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetEventNotificationsResponse
	{
		public GetEventNotificationsResponse(int startIndex, bool moreItems, IReadOnlyList<EventItem> items)
		{
			this.StartIndex = startIndex;
			this.MoreItems = moreItems;
			this.Items = items;
		}

		[JsonProperty("startIndex")]
		public int StartIndex { get; }

		[JsonProperty("moreItems")]
		public bool MoreItems { get; }

		[JsonProperty("items")]
		public IReadOnlyList<EventItem> Items { get; }
	}
}
