/*
 * Builds a filtered, paged query for event notifications. Every filter and paging value is
 * optional, and each one left null is omitted from the JSON, so the default constructor produces
 * an empty object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class GetEventNotificationsRequest
	{
		/// <summary>
		/// startIndex and maxItems pair with StartIndex and MoreItems in
		/// GetEventNotificationsResponse, which lets a caller read results in pages. An empty list
		/// is not null and is still sent as an empty array.
		/// </summary>
		public GetEventNotificationsRequest(IReadOnlyList<string> eventProducers = null, IReadOnlyList<string> eventTopics = null,
			DateTime? intervalStartTime = null, DateTime? intervalEndTime = null, int? startIndex = null, int? maxItems = null)
		{
			this.EventProducers = eventProducers;
			this.EventTopics = eventTopics;
			this.IntervalStartTime = intervalStartTime;
			this.IntervalEndTime = intervalEndTime;
			this.StartIndex = startIndex;
			this.MaxItems = maxItems;
		}

		[JsonProperty("eventProducers", NullValueHandling = NullValueHandling.Ignore)]
		public IReadOnlyList<string> EventProducers { get; }

		[JsonProperty("eventTopics", NullValueHandling = NullValueHandling.Ignore)]
		public IReadOnlyList<string> EventTopics { get; }

		[JsonProperty("intervalStartTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? IntervalStartTime { get; }

		[JsonProperty("intervalEndTime", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime? IntervalEndTime { get; }

		[JsonProperty("startIndex", NullValueHandling = NullValueHandling.Ignore)]
		public int? StartIndex { get; }

		[JsonProperty("maxItems", NullValueHandling = NullValueHandling.Ignore)]
		public int? MaxItems { get; }
	}
}
