/*
 * Holds one page of event results: its items, the index it starts at and the overall item count.
 * All are set once through the constructor and mapped to JSON keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.NetworkStorage
{
    public class GetEventInformationResponse
    {
        public GetEventInformationResponse(
            int startIndex,
            int totalItems,
            IReadOnlyList<EventItem> items)
        {
            StartIndex = startIndex;
            TotalItems = totalItems;
            // Stores the caller's list reference as given.
            Items = items;
        }

        [JsonProperty("startIndex")]
        public int StartIndex { get; }

        [JsonProperty("totalItems")]
        public int TotalItems { get; }

        [JsonProperty("items")]
        public IReadOnlyList<EventItem> Items { get; }
    }
}
