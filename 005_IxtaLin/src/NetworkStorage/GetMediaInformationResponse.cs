/*
 * Holds one page of media information. StartIndex echoes where the page begins, and MoreItems
 * tells whether further items exist beyond this page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetMediaInformationResponse
	{
		public GetMediaInformationResponse(int startIndex, bool moreItems, IReadOnlyList<MediaItem> items)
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
		public IReadOnlyList<MediaItem> Items { get; }
	}
}
